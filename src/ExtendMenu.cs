/*
 * Toggles an expandable button menu. A press on the expand button flips the open state and
 * animates the button itself over 0.2 seconds: it slides down 15 units, darkens from light to dark
 * blue and turns 180 degrees on z, or does the reverse when closing. It also tells each menu
 * button to show or hide. ForceHideAllButton rewinds the button to its closed look without playing
 * and deactivates every menu button at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtendMenu : MonoBehaviour 
{
	[SerializeField]
	private List<ButtonScript> buttonScripts = new List<ButtonScript>();

	public TweenColor tweenColor;
	public TweenRotation tweenRotation;
	public TweenPosition tweenPosition;



	/// <summary>
	/// Reset to closed on each enable; ForceHideAllButton does not change it.
	/// </summary>
	private bool isMenuActive = false;

	public void OnEnable()
	{
		isMenuActive = false;
	}

	public void OnClickExpendButton()
	{
		if (buttonScripts.Count > 0)
		{
			// Presses are ignored while any button reports inProcess, so a new toggle waits until
			// no button is in process. With no buttons at all a press does nothing.
			if (buttonScripts.Find((ButtonScript p) => p.inProcess) == null)
			{
				isMenuActive = !isMenuActive;
				SetMenuButton(isMenuActive);
				SetActivateMenu(isMenuActive);
			}
		}
	}

	private void SetMenuButton(bool isActive)
	{
		if (isActive)
		{
			// Each tween is disabled before its from/to are changed and enabled only after
			// ResetToBeginning, so it always plays the new range from its start.
			tweenPosition.enabled = false;
			tweenPosition.from = Vector3.zero;
			tweenPosition.to = new Vector3(0, -15f, 0);
			tweenPosition.method = UITweener.Method.EaseInOut;
			tweenPosition.duration = 0.2f;
			tweenPosition.ResetToBeginning();
			tweenPosition.enabled = true;

			tweenColor.enabled = false;
			tweenColor.duration = 0.2f;
			tweenColor.from = new Color32(39, 164, 255, 255);
			tweenColor.to = new Color32(19, 77, 120, 255);
			tweenColor.method = UITweener.Method.EaseInOut;
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;

			tweenRotation.enabled = false;
			tweenRotation.duration = 0.2f;
			tweenRotation.from = Vector3.zero;
			tweenRotation.method = UITweener.Method.EaseInOut;
			tweenRotation.to = new Vector3(0f, 0f, 180f);
			tweenRotation.ResetToBeginning();
			tweenRotation.enabled = true;
		}
		else
		{
			tweenPosition.enabled = false;
			tweenPosition.from = new Vector3(0, -15f, 0);
			tweenPosition.to = Vector3.zero;
			tweenPosition.duration = 0.2f;
			tweenPosition.method = UITweener.Method.EaseInOut;
			tweenPosition.ResetToBeginning();
			tweenPosition.enabled = true;

			tweenColor.enabled = false;
			tweenColor.from = new Color32(19, 77, 120, 255);
			tweenColor.to = new Color32(39, 164, 255, 255);
			tweenColor.duration = 0.2f;
			tweenColor.method = UITweener.Method.EaseInOut;
			tweenColor.ResetToBeginning();
			tweenColor.enabled = true;

			tweenRotation.enabled = false;
			tweenRotation.duration = 0.2f;
			tweenRotation.to = new Vector3(0f, 0f, 0f);
			tweenRotation.from = new Vector3(0f, 0f, 180f);
			tweenRotation.method = UITweener.Method.EaseInOut;
			tweenRotation.ResetToBeginning();
			tweenRotation.enabled = true;
        }
	}

	private void SetActivateMenu(bool isActive)
	{
		
		if (buttonScripts.Count > 0)
		{
			for (int i = 0; i < buttonScripts.Count; i++)
			{
				// Each button gets its index and the menu's local position along with the new
				// state.
				buttonScripts [i].SetActive(isActive, i, transform.localPosition);
	        }
		}
	}


	private void ShowAllButton()
	{
		
	}

	private void HideAllButton()
	{
		
	}

	public void ForceHideAllButton()
	{
		// Configured with the opening ranges but left disabled: ResetToBeginning samples the start
		// values, which give the closed appearance, without playing.
		tweenPosition.enabled = false;
		tweenPosition.from = Vector3.zero;
		tweenPosition.to = new Vector3(0, -15f, 0);
		tweenPosition.duration = 0.2f;
		tweenPosition.ResetToBeginning();

		tweenColor.enabled = false;
		tweenColor.duration = 0.2f;
		tweenColor.from = new Color32(39, 164, 255, 255);
		tweenColor.to = new Color32(19, 77, 120, 255);
		tweenColor.ResetToBeginning();

		tweenRotation.enabled = false;
		tweenRotation.duration = 0.2f;
		tweenRotation.from = Vector3.zero;
		tweenRotation.to = new Vector3(0f, 0f, 180f);
		tweenRotation.ResetToBeginning();

		for (int i = 0; i < buttonScripts.Count; i++)
		{
			buttonScripts [i].ForceStopTween();
			buttonScripts [i].gameObject.SetActive(false);
        }
	}
}
