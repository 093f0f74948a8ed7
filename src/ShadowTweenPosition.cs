/*
 * Each Update call adds the frame's time to a running clock and places the object between the
 * start and the target. The start is wherever the object stood when StartTween was called. The
 * share of the way covered is the elapsed fraction of the duration, reshaped by the curve.
 * StopMove leaves the object wherever the last frame put it, and a new StartTween begins again
 * from that spot.
 */
using UnityEngine;

// Moves this object to a position over a time, eased by an animation curve (the camera rig's follow).
public class ShadowTweenPosition : MonoBehaviour
{
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private float duration;
    private float time;
    private AnimationCurve curve;
    private bool isMoving;

    public void StartTween(Vector3 position, float timeOfMove, AnimationCurve animationCurve)
    {
        fromPosition = transform.position;
        toPosition = position;
        duration = timeOfMove;
        curve = animationCurve;
        time = 0f;
        isMoving = true;
    }

    public void StopMove()
    {
        isMoving = false;
    }

    private void Update()
    {
        if (!isMoving)
        {
            return;
        }

        time += Time.deltaTime;
        // A zero or negative duration gives progress 1, so the object lands on the target in the
        // next frame. For example, 0.5 s into a 2 s move gives progress 0.25.
        float progress = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
        // A null curve or a curve with no keys falls back to plain linear progress.
        float eased = curve != null && curve.length > 0 ? curve.Evaluate(progress) : progress;
        transform.position = Vector3.Lerp(fromPosition, toPosition, eased);
        if (progress >= 1f)
        {
            // The curve's value at 1 need not be 1, so the object is snapped to the exact target
            // on the last step.
            transform.position = toPosition;
            isMoving = false;
        }
    }
}
