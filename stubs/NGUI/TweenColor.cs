// Stand-in for NGUI's TweenColor (headless, for this game's scripts).
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color mColor = Color.white;

	public Color value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.color : mColor; }
		set { mColor = value; UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
	}

	protected override void OnUpdate(float t, bool isFinished)
	{
		value = t >= 1f ? to : (t <= 0f ? from : Color.Lerp(from, to, t));
	}
}
