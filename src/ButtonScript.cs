/*
 * Moves a menu button with an NGUI position tween, between the menu's position and its own open
 * slot; inProcess stays true while the tween runs.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
	[SerializeField]
	private Vector3 stepOffset = new Vector3(0f, -130f, 0f);

	[SerializeField]
	private float duration = 0.2f;

	[SerializeField]
	private float delayStep = 0.05f;

	public bool inProcess = false;

	public void SetActive(bool isActive, int index, Vector3 menuPosition)
	{
		// Slots step 130 down per index: index 0 opens 130 below the menu, index 2 opens 390 below
		// and starts 0.1 seconds later.
		Vector3 openPosition = menuPosition + stepOffset * (index + 1);
		inProcess = true;
		gameObject.SetActive(true);
		if (isActive)
		{
			transform.localPosition = menuPosition;
		}
		TweenPosition tweenPosition = TweenPosition.Begin(gameObject, duration, isActive ? openPosition : menuPosition);
		tweenPosition.method = UITweener.Method.EaseInOut;
		tweenPosition.delay = delayStep * index;
		// Added as a one-shot; at the end of a closing tween it deactivates the button.
		EventDelegate.Add(tweenPosition.onFinished, () =>
		{
			inProcess = false;
			if (!isActive)
			{
				gameObject.SetActive(false);
			}
		}, true);
	}

	public void ForceStopTween()
	{
		TweenPosition tweenPosition = GetComponent<TweenPosition>();
		if (tweenPosition != null)
		{
			tweenPosition.enabled = false;
			// Clearing the callback also cancels the deactivation a closing tween would do.
			tweenPosition.onFinished.Clear();
		}
		inProcess = false;
	}
}
