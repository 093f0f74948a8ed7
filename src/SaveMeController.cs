/*
 * Decides whether a "save me" offer can be shown when a run ends, which kind it takes (coins or a
 * rewarded ad), and then carries out the player's acceptance. ShowSaveMe calls CanUseSaveMe, which
 * checks the per-game limit, the minimum score and the time gap. It then reads the preferred kind
 * from a settings queue, using an index stored in PlayerPrefs, and falls back to the other kind
 * when the preferred one is not possible. The chosen kind is kept in currentSaveMeType for
 * OnClickYesButton, whose ad path continues in OnAdRewardedShow. A game start resets the per-game
 * counters.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaveMeController : Singleton<SaveMeController> 
{
    /// <summary>
    /// PlayerPrefs key holding the position in saveMeQueue, so the rotation through the queue
    /// carries over between sessions.
    /// </summary>
    private const string saveMeCurrentIndex = "saveMeCurrentType";


    [SerializeField] private AnaliticsEventTrigger saveMeAdsUnityAdsAnaliticsEventTrigger;
    [SerializeField] private AnaliticsEventTrigger saveMeAdsVungleAnaliticsEventTrigger;

    /// <summary>
    /// Written by CanUseSaveMe to the kind chosen for the current offer, or none when nothing fits;
    /// OnClickYesButton acts on it.
    /// </summary>
    public Enums.SaveMeType currentSaveMeType;
    /// <summary>
    /// Offers shown in the current game; compared with saveMeLimit and used as the exponent in both
    /// price methods.
    /// </summary>
    public int countSaveMe;

    /// <summary>
    /// TimeUtils timestamp of the last offer or answer; OnStartGame sets it to zero, so the first
    /// gap check of a game measures from zero.
    /// </summary>
    private int timeLastSave;
    /// <summary>
    /// These settings properties read SettingsManager on every access, so they always reflect the
    /// current settings object.
    /// </summary>
    public int saveMePrice
    {
        get { return SettingsManager.Instance.settings.saveMePrice; }
    }
    public int saveMePriceMultiplier
    {
        get { return SettingsManager.Instance.settings.saveMePriceMultiplier; }
    }
    public int saveMeScoreMin
    {
        get { return SettingsManager.Instance.settings.saveMeScoreMin; }
    }
    public int saveMeLimit
    {
        get { return SettingsManager.Instance.settings.saveMeLimit; }
    }
    public int saveMeTimeGap
    {
        get { return SettingsManager.Instance.settings.saveMeTimeGap; }
    }
    public List<string> saveMeQueue
    {
        get { return SettingsManager.Instance.settings.saveMeQueue; }
    }
    public float saveMeTimedDelay
    {
        get { return SettingsManager.Instance.settings.saveMeTimedDelay; }
    }

    /// <summary>
    /// Counts the offer, stamps the time and advances the stored queue index by one only when
    /// CanUseSaveMe has picked a kind, so the next offer uses the next queue entry.
    /// </summary>
    public bool ShowSaveMe()
    {
        if (CanUseSaveMe())
        {
            ViewManager.Instance.ShowSaveMeView(currentSaveMeType);
            countSaveMe++;
            timeLastSave = TimeUtils.GetTimeStamp();
            PlayerPrefs.SetInt(saveMeCurrentIndex, PlayerPrefs.GetInt(saveMeCurrentIndex, 0) + 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Price of the offer already counted: base times multiplier to the power countSaveMe−1. With
    /// base 10 and multiplier 2, it is 10 after the first ShowSaveMe and 20 after the second.
    /// </summary>
    public double GetCurrentSaveMePrice()
    {
        return saveMePrice * System.Math.Pow(saveMePriceMultiplier,countSaveMe-1);
    }

    /// <summary>
    /// Same formula with exponent countSaveMe, which gives the price of the next offer before
    /// ShowSaveMe increments the count. With count 0 it returns 10, the value GetCurrentSaveMePrice
    /// returns once the count reaches 1.
    /// </summary>
    public double GetCurrentSaveMePricePrevious()
    {
        return saveMePrice * System.Math.Pow(saveMePriceMultiplier, countSaveMe);
    }

    private bool CanUseSaveMe()
    {
        // With a limit of 2, a call made when countSaveMe is already 2 fails here before any other
        // check.
        if (countSaveMe>= saveMeLimit || ScoreManager.score < saveMeScoreMin) return false;

        // A gap of zero turns the time check off.
        if (saveMeTimeGap != 0 && TimeUtils.GetTimeStamp() - timeLastSave < saveMeTimeGap)
        {
            return false;
        }

        // When coins are preferred, enough coins for the upcoming price selects currency;
        // otherwise a ready rewarded ad selects ad.
        if (GetCurrentSaveMeType() == Enums.SaveMeType.currency) {


            if (CoinsController.Instance.countOfCoins >= GetCurrentSaveMePricePrevious())
            {
                currentSaveMeType = Enums.SaveMeType.currency;
                return true;
            }


            if (AdsController.Instance.IsRewardableAdsReady())
            {
                currentSaveMeType = Enums.SaveMeType.ad;
                return true; ;
            }
               
        }
        else if (GetCurrentSaveMeType() == Enums.SaveMeType.ad)
        {

            // When an ad is preferred, the order is reversed: a ready ad comes first and coins are
            // the fallback.
            if (AdsController.Instance.IsRewardableAdsReady())
            {
                currentSaveMeType = Enums.SaveMeType.ad;
                return true;
            }
                  

            if (CoinsController.Instance.countOfCoins >= GetCurrentSaveMePricePrevious())
            {
                currentSaveMeType = Enums.SaveMeType.currency;
                return true;
            }

          
        }
        // Reached when neither kind is possible or the queue gives none (empty queue or unknown
        // entry); resetting the type keeps OnClickYesButton from acting on an earlier choice.
        currentSaveMeType = Enums.SaveMeType.none;
        return false;
        
    }

    /// <summary>
    /// The currency path resumes play only if the coin deduction succeeds. The ad path covers the
    /// screen and waits for OnAdRewardedShow. The camera tween and the new timestamp run on every
    /// path, including when the type is none.
    /// </summary>
    public void OnClickYesButton()
    {
        if (currentSaveMeType == Enums.SaveMeType.currency)
        {
           
            // The cast drops any fraction of the double price.
            if (CoinsController.Instance.MinusCoinsWithEffect((int)GetCurrentSaveMePrice()))
            {
                PlayerController.Instance.SaveMeAction();
                ViewManager.Instance.ShowGameViewAfterSaveMe();
            } 
        }
        else if (currentSaveMeType == Enums.SaveMeType.ad)
        {
            Messenger.Broadcast("ActivateBlackScreen", true);
            AdsController.Instance.ShowRewardedAd(OnAdRewardedShow, OnAdStartShow);
        }
        CameraController.Instance.DeniedTween();
        timeLastSave = TimeUtils.GetTimeStamp();
    }



    /// <summary>
    /// Fires the analytics trigger that matches the ad network starting the video; other network
    /// values trigger nothing.
    /// </summary>
    void OnAdStartShow(Enums.VideoAds videoAdType)
    {
        if (videoAdType == Enums.VideoAds.UnityAd)
        {
            saveMeAdsUnityAdsAnaliticsEventTrigger.TriggerEvent();

        }
        else if (videoAdType == Enums.VideoAds.Vungle)
        {
            saveMeAdsVungleAnaliticsEventTrigger.TriggerEvent();

        }
    }


    /// <summary>
    /// Uncovers the screen first. A watched ad resumes the run; a skipped one counts the game and
    /// shows the game-complete view.
    /// </summary>
    private void OnAdRewardedShow(bool watched)
    {

       

        Messenger.Broadcast("ActivateBlackScreen", false);


        if (watched)
        {
            PlayerController.Instance.SaveMeAction();
            ViewManager.Instance.ShowGameViewAfterSaveMe();
            
        }
        else
        {
            PlayerController.Instance.gameCount += 1;
            ViewManager.Instance.ShowGameCompleteAfterSaveMe();
        }
        timeLastSave = TimeUtils.GetTimeStamp();
    }

    /// <summary>
    /// Example: with queue ["ad","currency"] and a stored index of 2, the index is reset to 0 and
    /// ad is returned.
    /// </summary>
    private Enums.SaveMeType GetCurrentSaveMeType()
    {
        if (saveMeQueue.Count!=0)
        {
            var index = PlayerPrefs.GetInt(saveMeCurrentIndex,0);
            if (index >= saveMeQueue.Count)
            {
                PlayerPrefs.SetInt(saveMeCurrentIndex, 0);
                PlayerPrefs.Save();
                return GetCorrectSaveMeType(saveMeQueue[0]);
            }
            else
            {
                return GetCorrectSaveMeType(saveMeQueue[index]);
            }
        }
        else
        {
            return Enums.SaveMeType.none;
        }
    }

    /// <summary>
    /// Matches an entry against the enum names ignoring case, so "Currency" gives currency and any
    /// other text gives none.
    /// </summary>
    Enums.SaveMeType GetCorrectSaveMeType(string value)
    {
        if (string.Equals(value, Enums.SaveMeType.currency.ToString(), System.StringComparison.OrdinalIgnoreCase))
        {
           return Enums.SaveMeType.currency;
        }
        else if (string.Equals(value, Enums.SaveMeType.ad.ToString(), System.StringComparison.OrdinalIgnoreCase))
        {
            return Enums.SaveMeType.ad;
        }
        else
        {
            return Enums.SaveMeType.none;
        }
        
    }

    void Start()
    {
        // Each game start resets countSaveMe and timeLastSave through OnStartGame.
        PlayerController.onStartGame += OnStartGame;
    }

    void OnStartGame()
    {
        countSaveMe = 0;
        timeLastSave = 0;
    }
}
