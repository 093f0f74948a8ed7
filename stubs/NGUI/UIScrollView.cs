// Stand-in for NGUI's UIScrollView (headless, for this game's scripts).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	private UIPanel mPanel;
	private Bounds mBounds;
	private int mBoundsFrame = -1;
	private bool mPressed;
	private bool mDragStarted;

	public UIPanel panel
	{
		get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; }
	}

	// Bounds of the content's widgets in the scroll view's space, worked out once a frame.
	public Bounds bounds
	{
		get
		{
			// Recomputed each new frame; NGUI's keeps bounds until InvalidateBounds.
			if (mBoundsFrame != Time.frameCount)
			{
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
				mBoundsFrame = Time.frameCount;
			}
			return mBounds;
		}
	}

	public void InvalidateBounds() { mBoundsFrame = -1; }

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
		InvalidateBounds();
	}

	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPressed = true;
			mDragStarted = false;
			return;
		}
		bool dragged = mPressed && mDragStarted;
		mPressed = false;
		mDragStarted = false;
		if (dragged && onDragFinished != null) onDragFinished();
	}

	/// <summary>
	/// Applies the raw delta, without NGUI's momentum or restriction to the panel.
	/// </summary>
	public void Drag(Vector2 delta)
	{
		if (!mPressed) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		if (movement == Movement.Horizontal) delta.y = 0f;
		else if (movement == Movement.Vertical) delta.x = 0f;
		MoveRelative(new Vector3(delta.x, delta.y, 0f));
	}
}
