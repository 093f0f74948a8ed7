// Stand-in for NGUI's UIDragScrollView (headless, for this game's scripts).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	private UIScrollView Target
	{
		get { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }
	}

	void OnPress(bool pressed)
	{
		if (Target != null && enabled) Target.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (Target != null && enabled) Target.Drag(delta);
	}
}
