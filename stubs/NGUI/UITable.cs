// Stand-in for NGUI's UITable (headless, for this game's scripts).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays children out in hierarchy order with no padding, sorting or direction settings, unlike
/// NGUI's UITable, which offers all three.
/// </summary>
public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public int columns = 0;
	public OnReposition onReposition;

	// Lays the active children out by their widget sizes: columns left to right, rows top down.
	public void Reposition()
	{
		List<Transform> items = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child.gameObject.activeSelf) items.Add(child);
		}
		int cols = columns > 0 ? columns : Mathf.Max(1, items.Count);
		Bounds[] bounds = new Bounds[items.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[(items.Count + cols - 1) / cols];
		for (int i = 0; i < items.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(transform, items[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int row = 0; row < rowHeight.Length; row++)
		{
			float x = 0f;
			for (int col = 0; col < cols && row * cols + col < items.Count; col++)
			{
				int i = row * cols + col;
				Vector3 pos = items[i].localPosition;
				bool empty = bounds[i].size == Vector3.zero;
				pos.x = x - (empty ? 0f : bounds[i].min.x - pos.x);
				pos.y = y - (empty ? 0f : bounds[i].max.y - pos.y);
				items[i].localPosition = pos;
				x += colWidth[col];
			}
			y -= rowHeight[row];
		}
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		if (panel != null) panel.SetDirty();
		if (onReposition != null) onReposition();
	}

	void Update()
	{
		Reposition();
		enabled = false;
	}
}
