// Stand-in for NGUI's UILabel (headless, for this game's scripts).
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string mText = "";
	[SerializeField] private int mFontSize = 16;

	public string text
	{
		get { return mText; }
		set { if (mText != value) { mText = value ?? ""; MarkAsChanged(); } }
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { if (mFontSize != value) { mFontSize = value; MarkAsChanged(); } }
	}
}
