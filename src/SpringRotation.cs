using UnityEngine;

// Turns the object towards target (euler angles); removed again by CameraController when a level starts.
public class SpringRotation : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    private void Update()
    {
        Vector3 angles = transform.localEulerAngles;
        // DeltaAngle takes the short way round: from 350 to 10 degrees the step is +20, not -340.
        Vector3 delta = new Vector3(Mathf.DeltaAngle(angles.x, target.x), Mathf.DeltaAngle(angles.y, target.y), Mathf.DeltaAngle(angles.z, target.z));
        transform.localEulerAngles = angles + delta * Mathf.Clamp01(strength * Time.deltaTime);
    }
}
