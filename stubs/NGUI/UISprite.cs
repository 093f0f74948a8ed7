// Stand-in for NGUI's UISprite (headless, for this game's scripts).
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] private string mSpriteName = "";
	[SerializeField] private float mFillAmount = 1f;

	public string spriteName
	{
		get { return mSpriteName; }
		set { if (mSpriteName != value) { mSpriteName = value; MarkAsChanged(); } }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; MarkAsChanged(); } }
	}
}
