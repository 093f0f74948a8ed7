// Stand-in for NGUI's TweenAlpha (headless, for this game's scripts).
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float mAlpha = 1f;

	public float value
	{
		get { UIRect rect = GetComponent<UIRect>(); return rect != null ? rect.alpha : mAlpha; }
		set { mAlpha = value; UIRect rect = GetComponent<UIRect>(); if (rect != null) rect.alpha = value; }
	}

	protected override void OnUpdate(float t, bool isFinished)
	{
		value = t >= 1f ? to : (t <= 0f ? from : Mathf.Lerp(from, to, t));
	}
}
