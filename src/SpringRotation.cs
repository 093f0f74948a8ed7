using UnityEngine;

// Turns the object towards target (euler angles); removed again by CameraController when a level starts.
public class SpringRotation : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    private void Update()
    {
        Vector3 angles = transform.localEulerAngles;
        Vector3 delta = target - angles;
        delta = new Vector3((delta.x % 360f + 540f) % 360f - 180f, (delta.y % 360f + 540f) % 360f - 180f, (delta.z % 360f + 540f) % 360f - 180f);
        transform.localEulerAngles = angles + delta * Mathf.Clamp01(strength * Time.deltaTime);
    }
}
