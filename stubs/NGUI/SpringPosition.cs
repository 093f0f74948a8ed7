// Stand-in for NGUI's SpringPosition (headless, for this game's scripts).
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	// Closes in on the target by a frame-rate independent share of the way, then snaps and stops.
	void Update()
	{
		float dt = Time.deltaTime;
		Vector3 pos = transform.localPosition;
		float share = 1f - Mathf.Exp(-strength * dt);
		pos += (target - pos) * share;
		if ((target - pos).sqrMagnitude < 0.0001f)
		{
			transform.localPosition = target;
			enabled = false;
			if (onFinished != null) onFinished();
		}
		else
		{
			transform.localPosition = pos;
		}
	}
}
