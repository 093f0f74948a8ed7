// Stand-in for NGUI's TweenPosition (headless, for this game's scripts).
using UnityEngine;

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set { if (worldSpace) transform.position = value; else transform.localPosition = value; }
	}

	protected override void OnUpdate(float t, bool isFinished)
	{
		value = Lerp(from, to, t);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin<TweenPosition>(go, duration, comp => { comp.from = comp.value; comp.to = pos; });
	}
}
