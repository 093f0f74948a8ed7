/*
 * Builds and shows the stack of tiles on this view. On enable it picks one of three layouts from
 * the try-character controller's priority. These are the big character tile, the character-sell
 * tile with an ad tile, or the regular tiles from the rate-us, ads, bonus and win-character
 * controllers, sorted and capped at the configured maximum. When OnShowPreviousTile was called
 * earlier and no try-character layout applies, the last shown tiles are restored instead. The
 * chosen tiles collect in activeTileCoponent, stay hidden, and are then revealed one at a time; an
 * "UpdateTile" message restacks them while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TileManager : MonoBehaviour 
{
    #region UNITY_VARIABLE

    [SerializeField]
    private TileComponent tileComponentPrefab;

    [SerializeField]
    private TileComponentBig tileComponentBigPrefab; 

    [SerializeField]
    private Transform tileComponentRoot;

    [SerializeField]
    private GameCompleteView gameCompleteView;

	public AnaliticsEventTrigger showCharSellAnaliticsTrigger;

    [SerializeField]
    private TileComponentCharSell tileComponentCharSell;

    [SerializeField]
    private TileComponentAd tileComponentAdPrefab;
    
    #endregion

    #region PRIVATE_VARIABLE

    /// <summary>
    /// Every regular tile created so far. Tiles are reused across enables and matched to their data
    /// by TileData reference.
    /// </summary>
    private List<TileComponent> tileComponents = new List<TileComponent>();
    /// <summary>
    /// Data sources for the regular tiles, filled once.
    /// </summary>
    private BetterList<ITileComponent> iTileComponents = new BetterList<ITileComponent>();
    private Vector3 localPosition = Vector3.zero;
    /// <summary>
    /// Set by OnShowPreviousTile so the next enable restores previousComponents instead of
    /// rebuilding; cleared once used.
    /// </summary>
    private bool previousShow;

    private List<TileComponentBase> previousComponents = new List<TileComponentBase>();
    /// <summary>
    /// Tiles chosen for the current display, in reveal order. WaitAndStartEffect and
    /// UpdateTileOnScene walk this list.
    /// </summary>
    private List<TileComponentBase> activeTileCoponent = new List<TileComponentBase>();

    private TileComponentBig tileComponentBig;
    private TileComponentCharSell tileComponentCharSellObject;
    private TileComponentAd tileComponentAd;            

    #endregion

    #region UNITY_FUNCTION

    /// <summary>
    /// Displayt tiles.
    /// </summary>
    public void OnEnable()
    {
        // Hide the special tiles first so that only the branch chosen below can bring them back.
        DisableTileComponentBig();
        DisableTilesComponentCharSell();

        // The try-character priority is checked before anything else: 6 selects the big tile and 5
        // selects the sell and ad tiles, and both hide the regular tiles. Only for other
        // priorities does previousShow choose between a fresh build and a restore.
        if (tryCharacterTileComponent.GetPriority() == 6)
        {
            activeTileCoponent.Clear();
            InstantiateTilesComponentBig();
            DisableAllTile();
        }
        else if (tryCharacterTileComponent.GetPriority() == 5)
        {
            activeTileCoponent.Clear();
            InstantiateTilesComponentCharSell();
            DisableAllTile();
        }
        else if (previousShow == false)
        {
            CreateNewITileComponentList();
            InstantiateTilesComponent();
            SortTileComponentByPriority();
        }
        else
        {
            GetTileDataByList(previousComponents);
            SortPreviousTile();
            previousShow = false;
        }

        // Reveal whatever ended up in activeTileCoponent, then listen for tile updates until
        // disabled.
        StartAnimation();

        Messenger.AddListener<TileData>("UpdateTile", UpdateTileOnScene);
    }
    
    public void OnDisable()
    {
        Messenger.RemoveListener<TileData>("UpdateTile", UpdateTileOnScene);
    }

    #endregion

    #region PRIVATE_FUNCTION

    /// <summary>
    /// The try-character controller seen through its ITileComponent interface, read here for its
    /// priority.
    /// </summary>
    private ITileComponent tryCharacterTileComponent
    {
        get
        {
            return Singleton<TryCharacterController>.Instance;
        }
    }

    private int NotificationPanelMaxCount
    {
        get { return SettingsManager.Instance.NotificationPanelMaxCount; }
    }

    /// <summary>
    /// Call this method before mode change. Pull data from the current active tiles.
    /// In order to show this tiles again after mode change.
    /// </summary>
    public void OnShowPreviousTile(bool addedWinCaharacter = false)
    {
        // Snapshot the active tiles. The rate-us and win tiles are then pruned or added according
        // to their controllers' state.
        previousShow = true;

        previousComponents = new List<TileComponentBase>(activeTileCoponent);

        TileComponentBase rateUsTile = previousComponents.Find(p => p.TileData.GetITileComponent == Singleton<RateUsController>.Instance);
        // Drop the rate-us tile once its controller reports that it should never show again.
        if(rateUsTile != null && Singleton<RateUsController>.Instance.RateUsNeverShow())
        {
            previousComponents.Remove(rateUsTile);
        }

        // A win tile that was shown is kept only if canShow is still true after its controller is
        // asked for current data. Otherwise, when the caller reports a newly added win character,
        // the existing tile holding the current win data is appended if it can show.
        TileComponentBase winTile = previousComponents.Find(p => p.TileData.GetITileComponent == Singleton<WinCharacterController>.Instance);
        if(winTile != null)
        {
            winTile.TileData.GetITileComponent.GetCurrentTileData();
            if(!Singleton<WinCharacterController>.Instance.canShow)
            {
                previousComponents.Remove(winTile);
            }
        }
        else if(addedWinCaharacter == true)
        {
            TileData winPrizeData = Singleton<WinCharacterController>.Instance.GetCurrentTileData();
            winTile = tileComponents.Find(p => p.TileData == winPrizeData);
            if(winTile != null && Singleton<WinCharacterController>.Instance.canShow)
            {
                previousComponents.Add(winTile);
                return;
            }
        }
    }
        
    /// <summary>
    /// For each saved tile, asks its owner for current data and creates a regular TileComponent
    /// under the root for any data that no existing tile holds.
    /// </summary>
    private void GetTileDataByList(List<TileComponentBase> tilesComponent)
    {
        for (int i = 0; i < previousComponents.Count; i++)
        {
            TileData tileData = previousComponents[i].TileData.GetITileComponent.GetCurrentTileData();

            if (tileData != null && GetTileComponent(tileData) == null)
            {
                TileComponent tileComponent = Instantiate(tileComponentPrefab.gameObject).GetComponent<TileComponent>();
                tileComponents.Add(tileComponent);
                tileComponent.TileData = tileData;
                tileComponent.transform.parent = tileComponentRoot;
                tileComponent.transform.localPosition = Vector3.one;
                tileComponent.transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Hides all saved and regular tiles, then lays out the saved ones up to
    /// NotificationPanelMaxCount. Special tiles get fixed heights. The big tile is skipped when no
    /// characters are available, and the sell and ad tiles once the try character is bought.
    /// Regular tiles sit at -280 times their index in the saved list, so a skipped entry leaves a
    /// gap and still counts toward the cap.
    /// </summary>
    private void SortPreviousTile()
    {
        for (int i = 0; i < previousComponents.Count; i++)
        {
            previousComponents[i].gameObject.SetActive(false);
        }

        DisableAllTile();
        activeTileCoponent.Clear();

        for (int i = 0; (i < previousComponents.Count)&&(i < NotificationPanelMaxCount); i++)
        {
            localPosition = previousComponents[i].transform.localPosition;
            localPosition = Vector3.zero;

            if (previousComponents[i] is TileComponentBig)
            {
                if (Singleton<TryCharacterController>.Instance.GetAvailableCharacters().Count == 0)
                {
                    continue;
                }

                localPosition.y = -300;
            }
            else if (previousComponents[i] is TileComponentCharSell)
            {
                if (Singleton<TryCharacterController>.Instance.IsCurrentCharacterAllreadyBy())
                {
                    continue;
                }

                localPosition.y = -150;
            }
            else if (previousComponents[i] is TileComponentAd)
            {
                if (Singleton<TryCharacterController>.Instance.IsCurrentCharacterAllreadyBy())
                {
                    continue;
                }

                localPosition.y = -685;
            }
            else
            {
                localPosition.y = -(280 * i);
            }

            previousComponents[i].OnActivateTile();
            previousComponents[i].transform.localPosition = localPosition;
            // The tile was placed by local position above. Its widget is moved to world x -1500
            // before the reveal animation runs.
            previousComponents[i].thisWidget.transform.position = new Vector3(-1500, 0, 0);
            activeTileCoponent.Add(previousComponents[i]);
        }
    }

    /// <summary>
    /// Fills the source list only when it is empty; later calls keep the same four controllers in
    /// this order.
    /// </summary>
    private void CreateNewITileComponentList()
    {
        if(iTileComponents.size == 0)
        {   
            iTileComponents.Add(Singleton<RateUsController>.Instance);
            iTileComponents.Add(Singleton<AdsController>.Instance);
            iTileComponents.Add(Singleton<BonusController>.Instance);
            iTileComponents.Add(Singleton<WinCharacterController>.Instance);            
        }
    }

    /// <summary>
    /// Creates a regular tile for each source whose current data is non-null and not already held
    /// by a tile; existing tiles keep their objects.
    /// </summary>
    private void InstantiateTilesComponent()
    {
        for (int i = 0; i < iTileComponents.size; i++)
        {
            TileData tileData = iTileComponents[i].GetCurrentTileData();
            if (tileData != null && GetTileComponent(tileData) == null)
            {
                TileComponent tileComponent = Instantiate(tileComponentPrefab.gameObject).GetComponent<TileComponent>();
                tileComponents.Add(tileComponent);
                tileComponent.TileData = tileData;
                tileComponent.transform.parent = tileComponentRoot;
                // The final position is set when the tiles are sorted and laid out.
                tileComponent.transform.localPosition = Vector3.one;
                tileComponent.transform.localScale = Vector3.one;               
            }
        }
    }

    /// <summary>
    /// Creates the big tile once and reuses it afterwards; its TileData is assigned only at
    /// creation.
    /// </summary>
    private void InstantiateTilesComponentBig()
    {
        TileData tileData = Singleton<TryCharacterController>.Instance.GetCurrentTileData();

        if (tileData != null)
        {         
            if(tileComponentBig == null)
            {
                tileComponentBig = Instantiate(tileComponentBigPrefab.gameObject).GetComponent<TileComponentBig>();
                tileComponentBig.TileData = tileData;
                tileComponentBig.transform.parent = tileComponentRoot;
                tileComponentBig.transform.localPosition = new Vector3(0, -350);
                tileComponentBig.transform.localScale = Vector3.one;
            }

            tileComponentBig.OnActivateTile();
            // Activated but hidden, so WaitAndStartEffect reveals it with the others.
            // TileComponentBig rebuilds its entries when it is enabled then.
            tileComponentBig.gameObject.SetActive(false);
            activeTileCoponent.Add(tileComponentBig);
        }
    }

    private void DisableTileComponentBig()
    {
        if (tileComponentBig != null)
        {
            tileComponentBig.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same pattern for the sell tile and the ad tile, which share the try controller's data. Both
    /// are created once, then activated, hidden and queued. The impression event fires on every
    /// call that finds data.
    /// </summary>
    private void InstantiateTilesComponentCharSell()
    {
        TileData tileData = Singleton<TryCharacterController>.Instance.GetCurrentTileData();

        if (tileData != null)
        {
            if (tileComponentCharSellObject == null)
            {
                tileComponentCharSellObject = Instantiate(tileComponentCharSell.gameObject).GetComponent<TileComponentCharSell>();
                tileComponentCharSellObject.TileData = tileData;
                tileComponentCharSellObject.transform.parent = tileComponentRoot;
                tileComponentCharSellObject.transform.localPosition = new Vector3(0, -150);
                tileComponentCharSellObject.transform.localScale = Vector3.one;
            }

            if (tileComponentAd == null)
            {
                tileComponentAd = Instantiate(tileComponentAdPrefab.gameObject).GetComponent<TileComponentAd>();
                tileComponentAd.TileData = tileData;
                tileComponentAd.transform.parent = tileComponentRoot;
                tileComponentAd.transform.localPosition = new Vector3(0, -685);
                tileComponentAd.transform.localScale = Vector3.one;
            }

            tileComponentCharSellObject.OnActivateTile();
            tileComponentCharSellObject.gameObject.SetActive(false);
            activeTileCoponent.Add(tileComponentCharSellObject);

            tileComponentAd.OnActivateTile();
            tileComponentAd.gameObject.SetActive(false);
            activeTileCoponent.Add(tileComponentAd);

			// Send tile show impression event.
			showCharSellAnaliticsTrigger.TriggerEvent();
        }
    }

    private void DisableTilesComponentCharSell()
    {
        if (tileComponentCharSellObject != null)
        {
            tileComponentCharSellObject.gameObject.SetActive(false);
        }

        if (tileComponentAd != null)
        {
            tileComponentAd.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Orders tiles by TileComponent's own comparison, hides them all and lays out up to
    /// NotificationPanelMaxCount, skipping priority 0. Example: with index 0 at priority 0 and a
    /// cap of 3, index 1 goes to y -280 and index 2 to y -560. The skipped tile still uses a slot
    /// of the cap.
    /// </summary>
    private void SortTileComponentByPriority()
    {
        tileComponents.Sort();

        DisableAllTile();
        activeTileCoponent.Clear();
        
        for (int i = 0; (i < tileComponents.Count)&&(i < NotificationPanelMaxCount); i++)
        {
            if (tileComponents[i].GetPriority() == 0)
            {
                continue;
            }

            localPosition = tileComponents[i].transform.localPosition;
            localPosition = Vector3.zero;
            localPosition.y = -(280 * i);
            tileComponents[i].OnActivateTile();
            tileComponents[i].transform.localPosition = localPosition;            
            tileComponents[i].thisWidget.transform.position = new Vector3(-1500, 0, 0);
            activeTileCoponent.Add(tileComponents[i]);
        }

        // An empty result falls back to the bonus controller's tile.
        PreventEmptyView();
    }

    /// <summary>
    /// Looks up the regular tile whose data is the bonus controller's current data and shows it at
    /// the top.
    /// </summary>
    public void PreventEmptyView()
    {
        if (activeTileCoponent.Count == 0)
        {
            TileData freeGiftData = Singleton<BonusController>.Instance.GetCurrentTileData();
            TileComponent tileComponentTemp = tileComponents.Find(p=>p.TileData == freeGiftData);
            // Always show free gift tile if tile list empty.
            localPosition = tileComponentTemp.transform.localPosition;
            localPosition = Vector3.zero;
            tileComponentTemp.OnActivateTile();
            tileComponentTemp.transform.localPosition = localPosition;            
            tileComponentTemp.thisWidget.transform.position = new Vector3(-1500, 0, 0);
            activeTileCoponent.Add(tileComponentTemp);
        }
    }

    /// <summary>
    /// Handler for the "UpdateTile" message: hides the tile whose data is tileData and restacks the
    /// rest 300 apart without gaps. Example: with three active tiles and the middle one matching,
    /// the others get y 0 and -300. The hidden tile stays in activeTileCoponent.
    /// </summary>
    public void UpdateTileOnScene(TileData tileData)
    {
        int offset = 0;
        for (int i = 0; i < activeTileCoponent.Count; i++)
        {
            if (activeTileCoponent[i].TileData == tileData)
            {
                activeTileCoponent[i].gameObject.SetActive(false);
                continue;
            }
            
            localPosition = activeTileCoponent[i].transform.localPosition;
            localPosition = Vector3.zero;
            localPosition.y = -(300 * (offset++));
            activeTileCoponent[i].transform.localPosition = localPosition;
        }
    }

    private void DisableAllTile()
    {
        for (int i = 0; i < tileComponents.Count; i++)
        {
            tileComponents[i].gameObject.SetActive(false);
        }
    }
    
    private void StartAnimation()
    {
        StartCoroutine(WaitAndStartEffect());
    }
    
    /// <summary>
    /// Reveals the tiles one at a time, 0.3 seconds apart, each with its show animation and glass
    /// effect. n tiles take 0.3n seconds before the view's button effect starts. The list is read
    /// by index at each step, so it is used as it stands at that moment.
    /// </summary>
    private IEnumerator WaitAndStartEffect()
    {
        int i = 0;
        for (; i < activeTileCoponent.Count; i++)
        {
            yield return new WaitForSeconds(0.3f);
            activeTileCoponent[i].gameObject.SetActive(true);
            activeTileCoponent[i].StartShowAnimation();
            activeTileCoponent[i].OnExecuteGlassEffect();
        }
        
        gameCompleteView.StartButtomnEffect();
    }
    
    /// <summary>
    /// Finds the regular tile holding exactly this TileData instance; returns null when none does.
    /// </summary>
    private TileComponent GetTileComponent(TileData _tileData)
    {
        if(tileComponents.Count == 0)
        {
            return null;
        }
        
        return tileComponents.Find(p=>p.TileData == _tileData);
    }
    
    #endregion
}
