// Stand-in for NGUI's NGUIMath (headless, for this game's scripts).
using UnityEngine;

public static class NGUIMath
{
	// Bounds of the active widgets under content (widgets centred on their transform), in relativeTo's space.
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool found = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			float hw = w.width * 0.5f, hh = w.height * 0.5f;
			for (int i = 0; i < 4; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -hw : hw, (i & 2) == 0 ? -hh : hh, 0f);
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (!found) { b = new Bounds(p, Vector3.zero); found = true; }
				else b.Encapsulate(p);
			}
		}
		return b;
	}
}
