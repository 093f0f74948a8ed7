// Stand-in for NGUI's UIGrid (headless, for this game's scripts).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Places the active children in cells, row by row, in child order.
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			int line = maxPerLine > 0 ? index / maxPerLine : 0;
			int cell = maxPerLine > 0 ? index % maxPerLine : index;
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * cell, -cellHeight * line, z);
			index++;
		}
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null) panel.SetDirty();
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}
}
