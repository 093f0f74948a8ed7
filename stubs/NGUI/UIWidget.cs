// Stand-in for NGUI's UIWidget (headless, for this game's scripts).
using UnityEngine;

/// <summary>
/// Changes only mark the parent panel dirty; nothing is drawn or anchored, unlike NGUI's UIWidget.
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] private Color mColor = Color.white;
	[SerializeField] private int mWidth = 100;
	[SerializeField] private int mHeight = 100;

	public Color color
	{
		get { return mColor; }
		set { if (mColor != value) { mColor = value; MarkAsChanged(); } }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { Color c = mColor; c.a = value; color = c; }
	}

	public int width
	{
		get { return mWidth; }
		set { if (mWidth != value) { mWidth = value < 2 ? 2 : value; MarkAsChanged(); } }
	}

	public int height
	{
		get { return mHeight; }
		set { if (mHeight != value) { mHeight = value < 2 ? 2 : value; MarkAsChanged(); } }
	}

	public void MarkAsChanged()
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null) panel.SetDirty();
	}

	protected virtual void OnEnable() { MarkAsChanged(); }

	protected virtual void OnDisable() { MarkAsChanged(); }
}
