/*
 * Character selection screen built on an NGUI carousel. InstantiateCharacters adds one selector
 * per config to the grid, and UICenterOnChild moves an item to the centre. OnCharacterCentered
 * then plays the idle animation only on that item, and UpdateInfo shows its name and either the
 * select button or a state text. selectedConfig, set by UpdateInfo and cleared by
 * ResetSelectedCharacter, decides whether OnSelectCharacter does anything. Selecting stores the id
 * in CharacterController and returns to the game view.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharactersSelectorView : BaseView
{
	[SerializeField]
	private CharacterSelector characterSelectorPrefab;

	[SerializeField]
	private UIGrid charactersGrid;

	[SerializeField]
	private UILabel characterNameLabel;

	[SerializeField]
	private UILabel characterStateLabel;

	[SerializeField]
	private GameObject selectButton;

	[SerializeField]
	private UILabel labelCoins;

	[SerializeField]
	private ParticleSystem purchaseParticleSystem;

	[SerializeField]
	private AudioSource purchaseAudio;

	[SerializeField]
	private AnaliticsEventTrigger selectCharacterAnaliticsEventTrigger;

	private List<CharacterSelector> characterSelectors = new List<CharacterSelector>();

	private CharacterSelector centeredSelector;

	private CharacterConfig selectedConfig;

	public override void OnEnable()
	{
		base.OnEnable();
		// Refreshed on each opening, so coins spent or won elsewhere show.
		labelCoins.text = CoinsController.Instance.countOfCoins.ToString();
		// the carousel opens afresh: the item brought to the centre enters the "Z" trigger again and is selected
		for (int i = 0; i < characterSelectors.Count; i++)
		{
			characterSelectors[i].ImmidiateDeselect();
		}
		// Opens centred on the stored character; an id not in the carousel gives -1, which
		// CenterOn clamps to the first item.
		CenterOn(GetSelectorIndex(CharacterController.Instance.CurrentCharacter));
	}

	/// <summary>
	/// Builds one carousel item for every character of the config (ViewManager calls it once, while loading).
	/// </summary>
	public void InstantiateCharacters()
	{
		List<CharacterConfig> characters = CharactersConfig.Instance.characters;
		for (int i = 0; i < characters.Count; i++)
		{
			GameObject item = NGUITools.AddChild(charactersGrid.gameObject, characterSelectorPrefab.gameObject);
			item.name = "Character" + characters[i].id;
			CharacterSelector characterSelector = item.GetComponent<CharacterSelector>();
			// Each item gets the view's transform along with its config.
			characterSelector.UpdateInfo(characters[i], transform);
			characterSelectors.Add(characterSelector);
		}
		// Lays out the children just added.
		charactersGrid.Reposition();
	}

	public void OnCharacterCentered(GameObject character)
	{
		centeredSelector = character.GetComponent<CharacterSelector>();
		for (int i = 0; i < characterSelectors.Count; i++)
		{
			// The idle animation is on only for the centred item and off for every other.
			characterSelectors[i].PlayIdleAnimation(characterSelectors[i] == centeredSelector);
		}
	}

	public void UpdateInfo(CharacterConfig config)
	{
		selectedConfig = config;
		characterNameLabel.gameObject.SetActive(true);
		characterNameLabel.text = config.name;
		// The select button shows only for Available characters and the state label only for the
		// rest; states other than Locked and Unavailable keep whatever text the label last had.
		selectButton.SetActive(config.state == CharacterAvailability.Available);
		characterStateLabel.gameObject.SetActive(config.state != CharacterAvailability.Available);
		if (config.state == CharacterAvailability.Locked)
		{
			characterStateLabel.text = Localization.Get("lbl_character_locked");
		}
		else if (config.state == CharacterAvailability.Unavailable)
		{
			characterStateLabel.text = Localization.Get("lbl_character_soon");
		}
	}

	public void ResetSelectedCharacter()
	{
		selectedConfig = null;
		centeredSelector = null;
		characterNameLabel.gameObject.SetActive(false);
		characterStateLabel.gameObject.SetActive(false);
		selectButton.SetActive(false);
	}

	public void OnSelectCharacter()
	{
		// Nothing happens with no selection, or with a character that is not Available.
		if (selectedConfig == null || selectedConfig.state != CharacterAvailability.Available)
		{
			return;
		}
		CharacterController.Instance.CurrentCharacter = selectedConfig.id;
		selectCharacterAnaliticsEventTrigger.TriggerEvent();
		ViewManager.Instance.ShowGameView(true);
	}

	public void OnBackButtonClick()
	{
		ViewManager.Instance.ShowGameView();
	}

	public void ShowPurchaseEffect()
	{
		// Centres on the stored character and plays that item's purchase effect.
		int index = GetSelectorIndex(CharacterController.Instance.CurrentCharacter);
		CenterOn(index);
		characterSelectors[index].BothCharacter();
		purchaseParticleSystem.Play(true);
		purchaseAudio.PlayEffect(true);
	}

	private int GetSelectorIndex(int characterId)
	{
		return characterSelectors.FindIndex(p => p.GetConfig().id == characterId);
	}

	/// <summary>
	/// Scrolls the carousel so that the item is in the middle, where the "Z" trigger selects it (CharacterSelector.Select).
	/// </summary>
	private void CenterOn(int index)
	{
		// Keeps the index inside the list, so -1 becomes 0.
		index = Mathf.Clamp(index, 0, characterSelectors.Count - 1);
		charactersGrid.GetComponent<UICenterOnChild>().CenterOn(characterSelectors[index].transform);
	}
}
