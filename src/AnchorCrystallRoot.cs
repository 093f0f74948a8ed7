/*
 * Each LateUpdate sets this object's local x to the negative of the widget's local x, keeping its
 * y and z unchanged.
 */
using UnityEngine;

public class AnchorCrystallRoot : MonoBehaviour
{
	[SerializeField]
	private UIWidget widgetmain;

	private Vector3 positionLocal;

	private void LateUpdate()
	{
		if (widgetmain != null)
		{
			positionLocal = this.transform.localPosition;
			positionLocal.x = -widgetmain.transform.localPosition.x;
			this.transform.localPosition = positionLocal;
		}
	}
}
