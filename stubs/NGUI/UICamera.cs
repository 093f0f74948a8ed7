// Stand-in for NGUI's UICamera (headless, for this game's scripts).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 totalDelta;
	}

	public static MouseOrTouch currentTouch = new MouseOrTouch();

	private static GameObject mLastTarget;

	// A press and release on the object under the touch: the one the host touched last, if any.
	public void TestClick()
	{
		if (mLastTarget != null) Tap(mLastTarget);
	}

	public static void Tap(GameObject target)
	{
		Press(target, true);
		Send(target, "OnClick", null);
		Press(target, false);
	}

	public static void Swipe(GameObject target, Vector2 delta)
	{
		Press(target, true);
		Send(target, "OnDragStart", null);
		currentTouch.totalDelta = delta;
		Send(target, "OnDrag", delta);
		Send(target, "OnDragEnd", null);
		Press(target, false);
	}

	public static void Press(GameObject target, bool down)
	{
		if (down) currentTouch = new MouseOrTouch();
		Send(target, "OnPress", down);
	}

	private static void Send(GameObject target, string message, object arg)
	{
		if (target == null) return;
		mLastTarget = target;
		if (arg == null) target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}
}
