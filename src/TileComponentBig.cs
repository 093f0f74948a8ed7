/*
 * Shows one UI entry for each character that the try-character controller reports as available,
 * and reuses entries from the previous display where it can. Each time the tile is enabled, it
 * rebuilds the entry list from that controller, destroys leftover entries and lays out the grid.
 * It hides the whole tile when nothing is available. Selecting an entry passes the chosen config
 * back to the same controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TileComponentBig : TileComponentBase
{
    [SerializeField]
    private CharactersObjectUI charactersObjectUIprefab;

    [SerializeField]
    private GameObject rootForCharacterObjectUI;

    [SerializeField]
    private UIGrid charactersGrid;

    /// <summary>
    /// Entries shown now, in the order of the available-character list; rebuilt on each enable.
    /// </summary>
    private List<CharactersObjectUI> currentCharactersObjectUiList = new List<CharactersObjectUI>();

    private List<CharacterConfig> characterConfigs = new List<CharacterConfig>();

    /// <summary>
    /// Entries from the previous rebuild; anything left here after matching is destroyed.
    /// </summary>
    private List<CharactersObjectUI> previoustCharactersObjectUis = new List<CharactersObjectUI>();

    private CharactersObjectUI tempCharactersObjectUi;

    private GameObject characterObject;

    private void OnEnable()
    {
        InstantiateCharacterObjects();
    }
    
    /// <summary>
    /// Dispay this part.
    /// </summary>
    private void InstantiateCharacterObjects()
    {       
        // Copy the available list and snapshot the current entries before clearing, so matching
        // can draw from the old entries. Example: shown [A, B], available [B, C]: B is reused, C
        // is created, A is destroyed.
        characterConfigs = new List<CharacterConfig>(Singleton<TryCharacterController>.Instance.GetAvailableCharacters());
        previoustCharactersObjectUis = new List<CharactersObjectUI>(currentCharactersObjectUiList);
        currentCharactersObjectUiList.Clear(); 

        for (int i = 0; i < characterConfigs.Count; i++)
        {
            // Match an old entry by its config with ==. Removing it afterwards means it cannot be
            // claimed twice.
            tempCharactersObjectUi = previoustCharactersObjectUis.Find(p => p.CurrentCharacterConfig == characterConfigs[i]);
            if (tempCharactersObjectUi != null)
            {
                currentCharactersObjectUiList.Add(tempCharactersObjectUi);
                tempCharactersObjectUi.InstantiateCharacter(characterConfigs[i], CharacterConfigCallback);
                previoustCharactersObjectUis.Remove(tempCharactersObjectUi);
            }
            else
            {
                // No reusable entry: add a fresh prefab child under the root and reset its scale
                // and position so the grid controls placement.
                characterObject = NGUITools.AddChild(rootForCharacterObjectUI, charactersObjectUIprefab.gameObject);
                characterObject.transform.localScale = Vector3.one;
                characterObject.transform.localPosition = Vector3.zero;
                tempCharactersObjectUi = null;
                tempCharactersObjectUi = characterObject.GetComponent<CharactersObjectUI>();
                tempCharactersObjectUi.InstantiateCharacter(characterConfigs[i], CharacterConfigCallback);
                currentCharactersObjectUiList.Add(tempCharactersObjectUi);
            }
        }

        // What remains are old entries whose character is no longer available.
        previoustCharactersObjectUis.ForEach(p => {
            Destroy(p.gameObject);
        });

        previoustCharactersObjectUis.Clear();

        RepositionCharacterObjectUI();

        // With no available characters the tile deactivates itself, even though it was just
        // enabled.
        if (currentCharactersObjectUiList.Count == 0)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Repositions at once and again after waiting for a fixed update, so entries added this frame
    /// are laid out a second time.
    /// </summary>
    private void RepositionCharacterObjectUI()
    {
        charactersGrid.Reposition();
        StartCoroutine(WaitAndReposition());
    }

    private IEnumerator WaitAndReposition()
    {
        yield return new WaitForFixedUpdate();
        charactersGrid.Reposition();
    }

    /// <summary>
    /// Passed to every entry, so a selection goes straight to the try-character controller.
    /// </summary>
    private void CharacterConfigCallback(CharacterConfig characterConfig)
    {
        Singleton<TryCharacterController>.Instance.OnSelectCharacter(characterConfig);
    }  
    
    /// <summary>
    /// Display UI effect.
    /// </summary>
    public override void OnActivateTile()
    {
        // After the base activation, tell the tile's owning component that the tile is shown;
        // skipped when no TileData was assigned.
        base.OnActivateTile();
        
        if(TileData != null)
        {
            TileData.GetITileComponent.OnTileShow();
        }
    }
}
