// Stand-in for NGUI's TweenScale (headless, for this game's scripts).
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	/// <summary>
	/// Unlike NGUI's TweenScale, never repositions a UITable.
	/// </summary>
	protected override void OnUpdate(float t, bool isFinished)
	{
		value = Lerp(from, to, t);
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		return Begin<TweenScale>(go, duration, comp => { comp.from = comp.value; comp.to = scale; });
	}
}
