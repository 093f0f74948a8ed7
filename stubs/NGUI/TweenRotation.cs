// Stand-in for NGUI's TweenRotation (headless, for this game's scripts).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float t, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(Lerp(from, to, t));
	}
}
