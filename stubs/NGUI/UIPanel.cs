// Stand-in for NGUI's UIPanel (headless, for this game's scripts).
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnGeometryUpdated();

	public OnGeometryUpdated onGeometryUpdated;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 720f, 1280f);

	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private Vector2 mClipOffset = Vector2.zero;
	private bool mChanged;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public void SetDirty() { mChanged = true; }

	void LateUpdate()
	{
		if (!mChanged) return;
		mChanged = false;
		if (onGeometryUpdated != null) onGeometryUpdated();
	}
}
