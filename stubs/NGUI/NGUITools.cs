// Stand-in for NGUI's NGUITools (headless, for this game's scripts).
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void DestroyChildren(Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	// The enabled camera on that layer (NGUI's UI camera sits on the UI layer), else any enabled camera.
	public static Camera FindCameraForLayer(int layer)
	{
		Camera any = null;
		foreach (Camera cam in Object.FindObjectsOfType<Camera>())
		{
			if (!cam.enabled) continue;
			// Matches the camera's own layer, not its culling mask as NGUI does.
			if (cam.gameObject.layer == layer) return cam;
			if (any == null) any = cam;
		}
		return any;
	}
}
