// Stand-in for NGUI's UIGrid (headless, for this game's scripts).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// Places the active children in one row of cells, in child order.
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			float z = child.localPosition.z;
			child.localPosition = new Vector3(cellWidth * index, 0f, z);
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
