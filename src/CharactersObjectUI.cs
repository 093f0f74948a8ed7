/*
 * Displays one character model loaded from Resources and reports clicks on it.
 * InstantiateCharacter replaces the current model unless the new config has the same id, in which
 * case only the stored config and click callback change. OnClick hands the stored config to the
 * callback and then fires the analytics event.
 */
using UnityEngine;

public class CharactersObjectUI : MonoBehaviour
{
	[SerializeField]
	private GameObject rootForCharacter;

	private GameObject characterObject;

	private CharacterConfig currentCharacterConfig;

	public CharacterConfig CurrentCharacterConfig
	{
		get
		{
			return currentCharacterConfig;
		}
	}

	public Callback<CharacterConfig> OnClickCharacterCallback;

	public AnaliticsEventTrigger selectCharacterAnaliticsEvent;

	public void InstantiateCharacter(CharacterConfig characterConfig, Callback<CharacterConfig> characterConfigCallback)
	{
		// Same id: the existing model is kept, so no new prefab is loaded or instantiated.
		if (currentCharacterConfig != null && currentCharacterConfig.id == characterConfig.id)
		{
			currentCharacterConfig = characterConfig;
			OnClickCharacterCallback = characterConfigCallback;
			return;
		}

		if (characterObject != null)
		{
			Destroy (characterObject);
		}

		OnClickCharacterCallback = characterConfigCallback;


		characterObject = NGUITools.AddChild(rootForCharacter, (GameObject)Resources.Load(characterConfig.path, typeof(GameObject)));

		// Only the first Renderer found among the children gets the Unlit/Texture shader.
		characterObject.GetComponentInChildren<Renderer>().material.shader = Shader.Find("Unlit/Texture");

		characterObject.transform.localScale = Vector3.one;
		characterObject.transform.localPosition = Vector3.zero;
		currentCharacterConfig = characterConfig;

	}

	public void OnClick()
	{
		// Clicking before InstantiateCharacter has run throws instead of calling anything.
		if (currentCharacterConfig == null)
			throw new System.Exception("currentCharacter config is null");

		if (OnClickCharacterCallback == null)
			throw new System.Exception("OnClickCharacterCallback is null");

		OnClickCharacterCallback(currentCharacterConfig);
        selectCharacterAnaliticsEvent.TriggerEvent();
    }
}
