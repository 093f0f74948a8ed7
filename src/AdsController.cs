/*
 * Offers a rewarded-video tile and shows rewarded ads, taking the ad network from the settings
 * queue in turn. Three PlayerPrefs values drive it: the queue index, the games played since the
 * last watched ad, and that ad's timestamp. Each show advances the index, each PlayerController
 * count change adds a game, and a fully watched ad stores the time and zeroes the game count.
 * GetPriority tests these against the settings thresholds to decide whether the tile competes at
 * all. A tile click logs analytics and shows an ad, and a full watch pays the settings reward and
 * broadcasts tile updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdsController : Singleton<AdsController>, ITileComponent
{
    private const string _queueIndexKey = "AdsRewardableQueueIndex";

    private const string _gamesPlayedKey = "GamesPlayedAds";

    private const string _lastAdTimeKey = "AdsRewardableLastTime";

    private TileData tileData;

    private string iconSpriteName = "icon_media";

    private string iconEarned = "icon_crystal";

    [SerializeField]
    private AnaliticsEventTrigger adsButtonShowAnaliticsEventTrigger;

    [SerializeField]
    private AnaliticsEventTrigger adsButtonClickAnaliticsEventTrigger;

    public event UpdateTileData TileDataRefresh;

    /// <summary>
    /// These read the settings on every use, so changed settings apply without a restart.
    /// </summary>
    private int adsRewardableReward { get { return SettingsManager.Instance.settings.adsRewardableReward; } }

    private List<string> adsRewardableQueue { get { return SettingsManager.Instance.settings.adsRewardableQueue; } }

    private int adsRewardableStart { get { return SettingsManager.Instance.settings.adsRewardableStart; } }

    private int adsRewardableTimeGap { get { return SettingsManager.Instance.settings.adsRewardableTimeGap; } }

    private int adsRewardableGamesGap { get { return SettingsManager.Instance.settings.adsRewardableGamesGap; } }

    private int adsButtonPriority { get { return SettingsManager.Instance.settings.adsButtonPriority; } }

    private int countGame { get { return PlayerController.Instance.gameCount; } }

    private void Start()
    {
        PlayerController.onCountChange += OnCountChange;
    }

    private void OnCountChange()
    {
        PlayerPrefs.SetInt(_gamesPlayedKey, PlayerPrefs.GetInt(_gamesPlayedKey, 0) + 1);
        PlayerPrefs.Save();
    }

    public bool IsRewardableAdsReady()
    {
        return RewardedAdService.IsReady(GetCurrentVideoAd().ToString());
    }

    /// <summary>
    /// Shows a rewarded video of the network next in the queue; onRewarded gets true when it was watched to the end.
    /// </summary>
    public void ShowRewardedAd(Action<bool> onRewarded, Action<Enums.VideoAds> onStartShow)
    {
        Enums.VideoAds videoAd = GetCurrentVideoAd();
        // When nothing is ready, onRewarded(false) runs at once, the index stays put and
        // onStartShow is not called.
        if (!IsRewardableAdsReady())
        {
            onRewarded(false);
            return;
        }

        // Advanced before the ad plays, so the next show moves on even if this one is skipped:
        // with a queue of two, indices go 0, 1, then 2, which GetCurrentVideoAd wraps to 0.
        PlayerPrefs.SetInt(_queueIndexKey, PlayerPrefs.GetInt(_queueIndexKey, 0) + 1);
        PlayerPrefs.Save();

        if (onStartShow != null)
        {
            onStartShow(videoAd);
        }

        RewardedAdService.Show(videoAd.ToString(), delegate (bool watched)
        {
            if (watched)
            {
                PlayerPrefs.SetInt(_lastAdTimeKey, TimeUtils.GetTimeStamp());
                PlayerPrefs.SetInt(_gamesPlayedKey, 0);
                PlayerPrefs.Save();
            }
            onRewarded(watched);
        });
    }

    private Enums.VideoAds GetCurrentVideoAd()
    {
        // An empty queue always means UnityAd.
        if (adsRewardableQueue.Count == 0)
        {
            return Enums.VideoAds.UnityAd;
        }

        int index = PlayerPrefs.GetInt(_queueIndexKey, 0);
        // An index past the end, for example after the queue was shortened, restarts at 0 and is
        // stored.
        if (index >= adsRewardableQueue.Count)
        {
            index = 0;
            PlayerPrefs.SetInt(_queueIndexKey, 0);
            PlayerPrefs.Save();
        }

        Enums.VideoAds videoAd;
        // Parsing ignores case; an entry that does not parse, or parses to None, falls back to
        // UnityAd.
        if (Enum.TryParse(adsRewardableQueue[index], true, out videoAd) && videoAd != Enums.VideoAds.None)
        {
            return videoAd;
        }
        return Enums.VideoAds.UnityAd;
    }

    #region ITileComponent

    public TileData GetCurrentTileData()
    {
        // Made once and updated after that, so whoever holds this TileData sees the refreshed text
        // and reward.
        if (tileData == null)
        {
            tileData = new TileData(this, Localization.Get("lbl_watch_video"), iconSpriteName, iconEarned, adsRewardableReward, Enums.TileType.button, Enums.TileColorShem.Green, false);
        }
        else
        {
            tileData.UpdateTileData(Localization.Get("lbl_watch_video"), iconSpriteName, iconEarned, adsRewardableReward, Enums.TileType.button, Enums.TileColorShem.Green, false);
        }
        return tileData;
    }

    public int GetPriority()
    {
        // No priority before adsRewardableStart games have been counted, or while no ad is ready.
        if (countGame < adsRewardableStart || !IsRewardableAdsReady())
        {
            return 0;
        }

        int lastAdTime = PlayerPrefs.GetInt(_lastAdTimeKey, 0);
        // The tile competes if no ad has ever been watched, or enough games or enough time have
        // passed since the last one; with a games gap of 3, the third game after a watch is
        // enough.
        if (lastAdTime == 0
            || PlayerPrefs.GetInt(_gamesPlayedKey, 0) >= adsRewardableGamesGap
            || TimeUtils.GetTimeStamp() - lastAdTime >= adsRewardableTimeGap)
        {
            return adsButtonPriority;
        }
        return 0;
    }

    public string GetTileText()
    {
        return Localization.Get("lbl_watch_video");
    }

    public void OnTileShow()
    {
        adsButtonShowAnaliticsEventTrigger.TriggerEvent();
    }

    public void OnClickEvent()
    {
        adsButtonClickAnaliticsEventTrigger.TriggerEvent();
        ShowRewardedAd(OnTileAdRewarded, null);
    }

    private void OnTileAdRewarded(bool watched)
    {
        // A skipped or failed ad pays nothing.
        if (!watched)
        {
            return;
        }

        CoinsController.Instance.WinCoins(adsRewardableReward);
        // Setting this value also sends an analytics design event with the amount.
        GameAnaliticsParametrProcessor.coinsEarned = adsRewardableReward;
        Messenger.Broadcast("AdsShowedSucceded");
        Messenger.Broadcast("UpdateTile", tileData);
    }

    #endregion
}
