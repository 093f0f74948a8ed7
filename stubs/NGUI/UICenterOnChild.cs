// Stand-in for NGUI's UICenterOnChild (headless, for this game's scripts).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	private UIScrollView mScrollView;

	void OnEnable()
	{
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView != null) mScrollView.onDragFinished += Recenter;
	}

	void OnDisable()
	{
		if (mScrollView != null) mScrollView.onDragFinished -= Recenter;
	}

	// Centres the active child nearest to the middle of the scroll view's panel.
	public void Recenter()
	{
		if (mScrollView == null || mScrollView.panel == null) return;
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			float dist = Offset(child).sqrMagnitude;
			if (dist < bestDist) { bestDist = dist; best = child; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null || target == null) return;
		Vector3 offset = Offset(target);
		if (mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		// Moves at once; NGUI springs the panel there over several frames.
		mScrollView.MoveRelative(-offset);
	}

	// Where target sits from the panel's clip centre, in the panel's space.
	private Vector3 Offset(Transform target)
	{
		UIPanel panel = mScrollView.panel;
		Vector3 centre = new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f);
		Vector3 local = panel.transform.InverseTransformPoint(target.position);
		return local - centre;
	}
}
