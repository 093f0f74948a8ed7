/*
 * Renders one tile from its TileData and keeps it current. Activation shows either a text label or
 * a number with an icon, sets the icon sprite and starts the border colors cycling between the
 * main scheme and an optional alternative one. Timed tiles run a polling coroutine that refreshes
 * the label each second and cross-fades the text when the tile type changes; a data-refresh event
 * restarts that loop. Button-type tiles get a repeating glass shine sweep, which is stopped and
 * hidden on disable or when the type is no longer button.
 */
using UnityEngine;
using System.Collections;
using System;

public class TileComponent : TileComponentBase, IComparable 
{
	public UILabel mainLabel;
	[SerializeField] 
	public TweenAlpha mainLabelTweenAlpha;
	public UISprite tileSprite;
	public UISprite mainBorderSprite;
	public UISprite downBorderSprite;
	public UISprite downIconSprite;
	[SerializeField]
	private UILabel valueTextLabel;
	[SerializeField]
	private UISprite iconTextSprite;
	[SerializeField]
	private UILabel mainSecondLabel;
	[SerializeField]
	private UISprite mainLabelSprite;

	/// <summary>
	/// The running poll loop, kept so that a restart can stop the previous one first.
	/// </summary>
	private Coroutine updateInformationCoroutine;

	/// <summary>
	/// Type seen when the poll loop started; a mismatch triggers the fade in UpdateTile.
	/// </summary>
	private Enums.TileType previousType;

	public TweenPosition glassEffect;	
    private Coroutine waitAndStartGlassEffect;

    private void OnDisable()
	{
        ForceHideTile();

		if(waitAndStartGlassEffect != null)
			StopCoroutine(waitAndStartGlassEffect);

		// Matches the subscription in OnEnable, so re-enabling does not add the handler a second
		// time.
		if(TileData != null)
			TileData.GetITileComponent.TileDataRefresh -= GetITileComponentOnTileDataRefresh;
	}

	public void OnClickEvent()
	{
		tileData.GetITileComponent.OnClickEvent();
	}

	public override void OnActivateTile()
	{
		if(TileData != null)
		{
			TileData.GetITileComponent.OnTileShow();
			UpdateInformation();
		}
	}

	/// <summary>
	/// Sorts higher priority first: priorities 5 and 2 give -1, placing this tile before the other.
	/// obj must be a TileComponent or the cast throws.
	/// </summary>
	public int CompareTo(object obj)
	{
		int currentPriority = TileData.GetITileComponent.GetPriority();
		int otherPriority = ((TileComponent)obj).TileData.GetITileComponent.GetPriority();
		
		if (currentPriority == otherPriority)
			return 0;
		else 
		{
			if(currentPriority > otherPriority)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}

	private void UpdateInformation()
	{
		UpdateTextData();
		tileSprite.spriteName = TileData.IconName;

		// Cancelling both pending invokes keeps a single color cycle running when this is called
		// again.
		CancelInvoke("ShowMainColorScheme");
		CancelInvoke("ShowAlternativeColorScheme");

		// A random start of 0 to 0.4 seconds offsets the blinking between tiles.
		Invoke("ShowMainColorScheme" , UnityEngine.Random.Range(0f ,0.4f));	
	}

	private void ShowAlternativeColorScheme()
	{
		UpdadeColor(tileData.alternativeTileColorSheme);
        // Alternates with ShowMainColorScheme; each schedules the other, so the cycle ends only
        // when the condition there fails or the invokes are cancelled.
        Invoke("ShowMainColorScheme", tileData.alternativeColorSchemeDuration);
	}

	private void ShowMainColorScheme()
	{
		UpdadeColor(tileData.TileColorSheme);
		
		// With no alternative scheme, or with blinking turned off in settings, the tile stays on
		// its main colors.
		if(TileData.alternativeTileColorSheme != Enums.TileColorShem.None && SettingsManager.Instance.settings.enableBlikEffectOnTiles)
			Invoke("ShowAlternativeColorScheme", tileData.mainColorSchemeDuration);
	}

	private void UpdadeColor(Enums.TileColorShem colorScheme)
	{
		// The down border and the icon share one darker shade; None or an unlisted scheme leaves
		// the colors unchanged.
		if (colorScheme == Enums.TileColorShem.Pink)
		{
			mainBorderSprite.color = new Color32(245, 0, 129, 255);
			downBorderSprite.color = downIconSprite.color = new Color32(171, 0, 90, 255);
			
		}else
			if (colorScheme == Enums.TileColorShem.Green)
			{
				mainBorderSprite.color = new Color32(140, 204, 31, 255);
				downBorderSprite.color = downIconSprite.color = new Color32(98, 142, 22, 255);
			}else
				if (colorScheme == Enums.TileColorShem.Orange)
				{
					mainBorderSprite.color = new Color32(253, 116, 0, 255);
					downBorderSprite.color = downIconSprite.color = new Color32(227, 107, 0, 255);
				}else
					if (colorScheme == Enums.TileColorShem.Blue)
					{
						mainBorderSprite.color = new Color32(39, 164, 255, 255);
						downBorderSprite.color = downIconSprite.color = new Color32(27, 114, 178, 255);
					}else
					if (colorScheme == Enums.TileColorShem.LightBlue)
					{
						mainBorderSprite.color = new Color32(104, 191, 255, 255);
						downBorderSprite.color = downIconSprite.color = new Color32(73, 133, 178, 255);
					}
	}

    private void OnEnable()
	{
        if (TileData != null && TileData.isTimedTile)
		{
			OnStartUpdateCoroutina();
		}

		if(TileData != null)
		{
			TileData.GetITileComponent.TileDataRefresh += GetITileComponentOnTileDataRefresh;
		}
    }

	private void GetITileComponentOnTileDataRefresh(bool refresh)
	{
		if (isActiveAndEnabled)
		{
			if (updateInformationCoroutine != null)
			{
				StopCoroutine(updateInformationCoroutine);
			}
			// Restarts the loop without the one-second wait between passes.
			updateInformationCoroutine = StartCoroutine(WaitAndUpdateInformation(false, 0));
		}
	}

	private void OnStartUpdateCoroutina()
	{
		previousType = TileData.TileType;
		// StartCoroutine cannot run on an inactive object, so the loop starts only while the tile
		// is active and enabled.
		if (isActiveAndEnabled)
		{
			updateInformationCoroutine = StartCoroutine(WaitAndUpdateInformation(true, 1f));
		}
	}

	private IEnumerator WaitAndUpdateInformation(bool everySecond = true, float timeWait = 1f)
	{
		while (true)
		{
			yield return new WaitForSeconds(timeWait);

			TileData = TileData.GetITileComponent.GetCurrentTileData();
			TileData.GetITileComponent.OnTileShow();

			// Same type: only the label text changes, with no fade.
			if (previousType == TileData.TileType)
			{
				mainLabel.text = TileData.GetITileComponent.GetTileText();
			}
			else
			{
				UpdateTile(everySecond);
			}

			// A button tile starts its shine, gets a full refresh and ends polling; other types
			// keep looping with the shine stopped.
			if (TileData.TileType == Enums.TileType.button)
			{
				OnExecuteGlassEffect();
				UpdateInformation();
				break;
			}
			else
			{
				if (waitAndStartGlassEffect != null)
					StopCoroutine(waitAndStartGlassEffect);
				glassEffect.gameObject.SetActive(false);
			}
		}
	}

	private void UpdateTile(bool everySecond = true)
	{
		if (updateInformationCoroutine != null)
		{
			StopCoroutine(updateInformationCoroutine);
		}

		// A visible label fades out over 0.3 seconds, and the one-shot finish callback swaps in
		// the new text and fades it back in. A hidden label is filled and faded in straight away.
		if (mainLabel.gameObject.activeSelf)
		{
			mainLabelTweenAlpha.enabled = false;
			mainLabelTweenAlpha.from = 1;
			mainLabelTweenAlpha.to = 0;
			mainLabelTweenAlpha.duration = 0.3f;
			EventDelegate.Add(mainLabelTweenAlpha.onFinished, () => 
			{
				UpdateTextData();

				if (TileData.TileType == Enums.TileType.button)
				{
					OnExecuteGlassEffect();
				}
				
				mainLabelTweenAlpha.enabled = false;
				mainLabelTweenAlpha.from = 0;
				mainLabelTweenAlpha.to = 1;
				mainLabelTweenAlpha.duration = 0.3f;
				mainLabelTweenAlpha.ResetToBeginning();
				mainLabelTweenAlpha.enabled = true;
					
			}, true);
			mainLabelTweenAlpha.ResetToBeginning();
			mainLabelTweenAlpha.enabled = true;

			// Polling resumes with previousType updated to the new type.
			if (everySecond)
			{
				OnStartUpdateCoroutina();
			}
		}
		else
		{
			mainLabelTweenAlpha.enabled = false;
			mainLabelTweenAlpha.from = 0;
			mainLabelTweenAlpha.to = 1;
			mainLabelTweenAlpha.duration = 0.3f;
			mainLabelTweenAlpha.ResetToBeginning();
			mainLabelTweenAlpha.enabled = true; 
			UpdateTextData();

			if (everySecond)
			{
				OnStartUpdateCoroutina();
			}
		}
	}

	public override void OnExecuteGlassEffect()
	{

        if (TileData.TileType == Enums.TileType.button)
		{
			if(waitAndStartGlassEffect != null)
				StopCoroutine(waitAndStartGlassEffect);
			waitAndStartGlassEffect = StartCoroutine(WaitAndStartGlassEffect());
		}
		else
		{
			glassEffect.gameObject.SetActive(false);

		}
	}

	private IEnumerator WaitAndStartGlassEffect()
	{
		while (true)
		{
			// Each cycle waits 0.2 to 1.2 seconds, then sweeps the shine over 2 seconds from one
			// screen width left to one screen width right and hides it on finish. It then waits
			// 2.2 to 4 seconds, so the sweep ends inside that wait.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 1.2f));
            
			glassEffect.gameObject.SetActive(true);
           
            glassEffect.enabled = false;
			Vector3 startPosition = Vector3.zero;
			startPosition.x = -GetSizeWindow().x;
			glassEffect.from = startPosition;
			startPosition.x = GetSizeWindow().x;
			glassEffect.to = startPosition;

			glassEffect.duration = 2f;

			glassEffect.ResetToBeginning();
			EventDelegate.Add(glassEffect.onFinished, () =>
			{
				glassEffect.gameObject.SetActive(false);
			},true);
			
				glassEffect.enabled = true;
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(2.2f, 4f));
		}
		
	}

	public void ForceHideTile()
	{
		// Rewinds the shine to its left start position and hides it, without playing.
		glassEffect.gameObject.SetActive(true);
		glassEffect.enabled = false;

		Vector3 startPosition = Vector3.zero;
		startPosition.x = -GetSizeWindow().x;
		glassEffect.from = startPosition;
		startPosition.x = GetSizeWindow().x;
		glassEffect.to = startPosition;

		glassEffect.duration = 0.2f;
		
		glassEffect.ResetToBeginning();
		
		glassEffect.gameObject.SetActive(false);
	}

	private void UpdateTextData()
	{
		// ValueLabel -1 or -2 selects text mode. Any other value is shown as a number: 7 shows
		// "7", with the icon sprite beside it and the text in the second label.
		if (TileData.ValueLabel == -1 || TileData.ValueLabel == -2)
		{
			SetTextInLabel();
		}
		else
		{
			valueTextLabel.gameObject.SetActive(true);
			mainLabel.gameObject.SetActive(false);
			mainLabelSprite.gameObject.SetActive(false);

			valueTextLabel.text = TileData.ValueLabel.ToString();
			
			iconTextSprite.gameObject.SetActive(true);
			iconTextSprite.spriteName = TileData.IconLabelSprite;

			mainSecondLabel.text = TileData.Text;

			// Notification tiles are not clickable and use the smaller 90 font; other tiles use
			// 160.
			if (TileData.TileType == Enums.TileType.notification)
			{
				buttonCollider.enabled = false;
				mainSecondLabel.fontSize = 90;
			}
			else
			{
				buttonCollider.enabled = true;
				mainSecondLabel.fontSize = 160;
			}
		}
	}

	private void SetTextInLabel()
	{
		valueTextLabel.gameObject.SetActive(false);
		mainLabel.gameObject.SetActive(true);
		mainLabel.text = TileData.Text;
		if (TileData.TileType == Enums.TileType.notification)
		{
			buttonCollider.enabled = false;
			mainLabel.fontSize = 90;
		}
		else
		{
			buttonCollider.enabled = true;
			mainLabel.fontSize = 160;
		}

		// -2 adds the icon sprite next to the text; -1 shows the text alone.
		if (TileData.ValueLabel == -2)
		{
			mainLabelSprite.gameObject.SetActive(true);
			mainLabelSprite.spriteName = TileData.IconLabelSprite;
		}
		else
		{
			mainLabelSprite.gameObject.SetActive(false);
		}
	}
}
