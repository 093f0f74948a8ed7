using System;
using UnityEngine;

// Turns this object about the world Y axis by an angle over a time (the camera rig's turn around the tower).
public class ShadowTweenRotation : MonoBehaviour
{
    public Action FinishRotation;

    public bool isUpdateInProcess;

    private float startAngle;
    private float angle;
    private float duration;
    private float time;
    private bool isFall;

    public void StartRotation(float _angle, float timeOfRotation, bool _isFall)
    {
        startAngle = transform.eulerAngles.y;
        angle = _angle;
        duration = timeOfRotation;
        isFall = _isFall;
        time = 0f;
        isUpdateInProcess = true;
    }

    public void StopRotation()
    {
        isUpdateInProcess = false;
    }

    private void Update()
    {
        if (!isUpdateInProcess)
        {
            return;
        }

        time += Time.deltaTime;
        float progress = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
        // a fall turns slowly at first and at the end, a follow slows down towards its end
        float eased = isFall ? progress * progress * (3f - 2f * progress) : 1f - (1f - progress) * (1f - progress);
        Vector3 euler = transform.eulerAngles;
        euler.y = startAngle + angle * eased;
        transform.eulerAngles = euler;
        if (progress >= 1f)
        {
            isUpdateInProcess = false;
            if (FinishRotation != null)
            {
                FinishRotation();
            }
        }
    }
}
