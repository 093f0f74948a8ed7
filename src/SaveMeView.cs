/*
 * Runs the "save me" offer screen in one of two modes: pay with crystals or watch an ad.
 * Show(saveMeType) stores the mode, which SetCorrectSpriteAndText reads when OnEnable runs, so the
 * mode must be set before the view is enabled. OnEnable refreshes the coin label, subscribes to
 * crystal changes and the "ActivateBlackScreen" message, plays the line-then-text scale tweens,
 * sets up the price and icon, spawns the current character and fires the show analytics. OnDisable
 * undoes each of these steps in turn. The Yes and No buttons hand the choice to SaveMeController
 * or ViewManager.
 */
using System;
using UnityEngine;

public class SaveMeView : BaseView
{
	[SerializeField]
	private GameObject perspectiveCamera;

	[SerializeField]
	private UILabel labelCoins;

	[SerializeField]
	private TweenScale lineRootTweenScale;

	[SerializeField]
	private TweenScale characterRootTweenScale;

	[SerializeField]
	private TweenScale textSaveMeRootTweenScale;

	[SerializeField]
	private Transform rootForCharacter;

	[SerializeField]
	private UISprite spriteByIcon;

	[SerializeField]
	private UISprite spriteAdByIcon;

	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private GameObject characterRoot;

	[SerializeField]
	private GameObject crystalRoot;

	[SerializeField]
	private AnaliticsEventTrigger saveMeAdsShowAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger saveMeAdsClickedAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger saveMeYesAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger saveMeCurrencyShowsAnaliticsEventTrigger;

	[SerializeField]
	private AnaliticsEventTrigger saveMeCurrencyClickedAnaliticsEventTrigger;

	public GameObject blackScreenObject;

	private Animator animator;

	private GameObject player;

	/// <summary>
	/// The line starts flat on Y and grows to full size, so it opens vertically.
	/// </summary>
	private Vector3 startScaleLine = new Vector3(1f, 0f, 1f);

	/// <summary>
	/// Seconds for the line tween, which also sets when the text tween starts (0.3 - 0.1 = 0.2 s).
	/// </summary>
	private float timeLineScale = 0.3f;

	private float timeCrystal = 0.3f;

	/// <summary>
	/// Mode from the last Show(saveMeType) call; any value other than currency or ad leaves the
	/// icons and price as they were.
	/// </summary>
	private Enums.SaveMeType currentSaveMeType;

	[SerializeField]
	private AnaliticsEventTrigger saveMeShowAnaliticsEventTrigger;

	public void Show(Enums.SaveMeType saveMeType)
	{
		currentSaveMeType = saveMeType;
		Show();
	}

	/// <summary>
	/// Hides the base method with new, so base.OnEnable is called explicitly before the screen is
	/// set up.
	/// </summary>
	private new void OnEnable()
	{
		base.OnEnable();
		UpdateCoins();
		// This subscription and the Messenger listener below are removed in OnDisable, so each
		// activation keeps exactly one handler of each.
		CoinsController.onCrystalValueChangeAction += OnCrystalValueChangeAction;
		StartLineTweenScale();
		SetCorrectSpriteAndText();
		StartCharacterScale();
		saveMeShowAnaliticsEventTrigger.TriggerEvent();
		// The black screen starts hidden on every show until an "ActivateBlackScreen" message
		// turns it on.
		blackScreenObject.SetActive(false);
		Messenger.AddListener<bool>("ActivateBlackScreen", ActivateBlackScreen);
		Singleton<ThemeController>.Instance.SetDefaultLightning();
	}

	private void ActivateBlackScreen(bool activate)
	{
		blackScreenObject.SetActive(activate);
	}

	private new void OnDisable()
	{
		base.OnDisable();
		ForceStopAll();
		ClearCharacterRoot();
		CoinsController.onCrystalValueChangeAction -= OnCrystalValueChangeAction;
		Messenger.RemoveListener<bool>("ActivateBlackScreen", ActivateBlackScreen);
	}

	/// <summary>
	/// Each branch hides the other mode's icon, so switching modes between shows leaves only one
	/// icon visible.
	/// </summary>
	private void SetCorrectSpriteAndText()
	{
		if (currentSaveMeType == Enums.SaveMeType.currency)
		{
			priceLabel.gameObject.SetActive(true);
			// The price is read fresh on each enable, so a price change in SaveMeController shows
			// up on the next display.
			priceLabel.text = Singleton<SaveMeController>.Instance.GetCurrentSaveMePrice().ToString();
			spriteAdByIcon.gameObject.SetActive(false);
			spriteByIcon.gameObject.SetActive(true);
			spriteByIcon.spriteName = "icon_crystal";
			spriteByIcon.width = 64;
			spriteByIcon.height = 106;
			crystalRoot.SetActive(true);
			saveMeCurrencyShowsAnaliticsEventTrigger.TriggerEvent();
		}
		else if (currentSaveMeType == Enums.SaveMeType.ad)
		{
			priceLabel.gameObject.SetActive(false);
			spriteByIcon.gameObject.SetActive(false);
			spriteAdByIcon.gameObject.SetActive(true);
			spriteAdByIcon.spriteName = "icon_media";
			spriteAdByIcon.width = 120;
			spriteAdByIcon.height = 120;
			crystalRoot.SetActive(false);
			saveMeAdsShowAnaliticsEventTrigger.TriggerEvent();
		}
	}

	/// <summary>
	/// The new value is ignored; the label is reread from CoinsController.
	/// </summary>
	private void OnCrystalValueChangeAction(int i)
	{
		UpdateCoins();
	}

	private void UpdateCoins()
	{
		labelCoins.text = CoinsController.Instance.countOfCoins.ToString();
	}

	private void StartLineTweenScale()
	{
		// The tween is disabled while its ends are changed and reset, so it replays from the
		// collapsed scale and does not carry on from an earlier run.
		lineRootTweenScale.enabled = false;
		lineRootTweenScale.from = startScaleLine;
		lineRootTweenScale.to = Vector3.one;
		lineRootTweenScale.duration = timeLineScale;
		lineRootTweenScale.ResetToBeginning();
		lineRootTweenScale.enabled = true;
		// Invoke calls the method by its string name, so renaming StartTextTween breaks the text
		// tween without a compile error.
		Invoke("StartTextTween", timeLineScale - 0.1f);
	}

	private void StartTextTween()
	{
		Vector3 from = Vector3.zero;
		textSaveMeRootTweenScale.enabled = false;
		textSaveMeRootTweenScale.from = from;
		textSaveMeRootTweenScale.to = Vector3.one;
		textSaveMeRootTweenScale.duration = timeCrystal;
		textSaveMeRootTweenScale.ResetToBeginning();
		textSaveMeRootTweenScale.enabled = true;
	}

	/// <summary>
	/// ShowCaharacter must run first, because it sets the animator used for the trigger. Only the
	/// root's transform is scaled to 550; its tween is not started here.
	/// </summary>
	private void StartCharacterScale()
	{
		ShowCaharacter();
		characterRootTweenScale.transform.localScale = Vector3.one * 550f;
		animator.SetTrigger("saveMeActivate");
	}

	private void ShowCaharacter()
	{
		int currentCharacter = CharacterController.Instance.CurrentCharacter;
		string pathById = CharactersConfig.Instance.GetPathById(currentCharacter);
		// The prefab path comes from the current character id. The animator is taken from the new
		// instance's children, so the prefab needs an Animator there for the trigger to fire.
		player = NGUITools.AddChild(characterRoot, Resources.Load(pathById, typeof(GameObject)) as GameObject);
		animator = player.GetComponentInChildren<Animator>();
		SetCorrectSacelForCharacter(currentCharacter);
		Vector3 characterPosition = Vector3.zero;
		// Places the character 0.8 units below the root's origin.
		characterPosition.y = -0.8f;
		player.transform.localPosition = characterPosition;
	}

	private void SetCorrectSacelForCharacter(int id)
	{
		// Ids 2 and 3 are drawn at 0.85 and id 8 at 0.9; every other id keeps unit scale.
		if (id == 2 || id == 3)
		{
			player.transform.localScale = Vector3.one * 0.85f;
		}
		else if (id == 8)
		{
			player.transform.localScale = Vector3.one * 0.9f;
		}
		else
		{
			player.transform.localScale = Vector3.one;
		}
	}

	private void ClearCharacterRoot()
	{
		if (player != null)
		{
			// The trigger is reset only on an initialized animator, so it is not left pending
			// before the player object is destroyed.
			if (animator.isInitialized)
			{
				animator.ResetTrigger("saveMeActivate");
			}
			UnityEngine.Object.Destroy(player);
			// Clearing the reference lets the next enable spawn a fresh character.
			player = null;
		}
	}

	private void ForceStopAll()
	{
		// Builds (1, 0, 1), the same start scale StartLineTweenScale uses, so both roots wait
		// collapsed and disabled for the next show.
		Vector3 from = Vector3.one;
		from.y = 0f;
		lineRootTweenScale.enabled = false;
		lineRootTweenScale.from = from;
		lineRootTweenScale.to = Vector3.one;
		lineRootTweenScale.duration = timeLineScale;
		lineRootTweenScale.ResetToBeginning();
		textSaveMeRootTweenScale.enabled = false;
		textSaveMeRootTweenScale.from = Vector3.zero;
		textSaveMeRootTweenScale.to = Vector3.one;
		textSaveMeRootTweenScale.duration = timeCrystal;
		textSaveMeRootTweenScale.ResetToBeginning();
	}

	/// <summary>
	/// The ad or currency click analytics fires after the generic yes event, keyed on the stored
	/// mode.
	/// </summary>
	public void OnYesButtonClick()
	{
		Singleton<SaveMeController>.Instance.OnClickYesButton();
		saveMeYesAnaliticsEventTrigger.TriggerEvent();
		if (currentSaveMeType == Enums.SaveMeType.ad)
		{
			saveMeAdsClickedAnaliticsEventTrigger.TriggerEvent();
		}
		else if (currentSaveMeType == Enums.SaveMeType.currency)
		{
			saveMeCurrencyClickedAnaliticsEventTrigger.TriggerEvent();
		}
	}

	public void OnNoButtonClick()
	{
		// The run counts as finished before the game-complete view is shown.
		PlayerController.Instance.gameCount++;
		ViewManager.Instance.ShowGameCompleteAfterSaveMe();
	}
}
