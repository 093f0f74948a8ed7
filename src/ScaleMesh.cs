/*
 * Each frame, after other updates, rescales this object from the UIRoot-adjusted screen width.
 */
using UnityEngine;

public class ScaleMesh : MonoBehaviour
{
	[SerializeField]
	private float koefScale;

	private void LateUpdate()
	{
		// The width is divided by 700 and koefScale is subtracted; for example, a width of 1400
		// with koefScale 0.5 gives a scale of 1.5.
		base.transform.localScale = Vector3.one * (GetSizeWindow().x / 700f - koefScale);
	}

	private Vector2 GetSizeWindow()
	{
		UIRoot uIRoot = NGUITools.FindInParents<UIRoot>(base.gameObject);
		// Ratio of UIRoot's active height to the real screen height; it converts pixels into UI
		// units.
		float pixelSizeAdjustment = (float)uIRoot.activeHeight / (float)Screen.height;
		return new Vector2(Mathf.Ceil((float)Screen.width * pixelSizeAdjustment), Mathf.Ceil((float)Screen.height * pixelSizeAdjustment));
	}
}
