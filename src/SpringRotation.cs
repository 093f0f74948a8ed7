using UnityEngine;

// Turns the object towards target (euler angles); removed again by CameraController when a level starts.
public class SpringRotation : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    private void Update()
    {
        transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, target, Mathf.Clamp01(strength * Time.deltaTime));
    }
}
