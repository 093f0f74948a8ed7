using System;
using UnityEngine;

public class RateUsController : Singleton<RateUsController>, ITileComponent
{
    private TileData tileData;

    private string iconSpriteName = "icon_heart";

    [SerializeField]
    private AnaliticsEventTrigger rateUsShowAnaliticsEventTrigger;

    [SerializeField]
    private AnaliticsEventTrigger rateUsClickAnaliticsEventTrigger;

    public string androidId;

    public string iosId;

    private const string _dialogTag = "RateUsAlert";

    private const string _neverAskAgainKey = "NeverAskAgainRateUs";

    private const string _gamesPlayedKey = "GamesPlayedRateUs";

    private const string _gamesStartCooldownTime = "TimeLeftRateUs";

    private const string _gamesStartTime = "TimeLeftRateUs";

    private int StartGameTime { get; set; }

    private int startRateUsAfterGame { get { return SettingsManager.Instance.RateUsAfterGame; } }

    private int countGame { get { return PlayerController.Instance.gameCount; } }

    private int showRateUsGapTime { get { return SettingsManager.Instance.RateUsGapTime; } }

    private int showRateUsMaxShow { get { return SettingsManager.Instance.RateUsMax; } }

    private int showRateUsGameGap { get { return SettingsManager.Instance.RateUsGap; } }

    private int showRateUsPriority { get { return SettingsManager.Instance.RateUsPriority; } }

    private int CooldownTime
    {
        get
        {
            return (PlayerPrefs.GetInt(_gamesStartCooldownTime, 0) < TimeUtils.GetTimeStamp()) ? 0 : PlayerPrefs.GetInt(_gamesStartCooldownTime, 0);
        }
        set
        {
            PlayerPrefs.SetInt(_gamesStartCooldownTime, value);
            PlayerPrefs.Save();
        }
    }

    public event UpdateTileData TileDataRefresh;

    public TileData GetCurrentTileData()
    {
        if (tileData == null)
        {
            tileData = new TileData(this, Localization.Get("lbl_rateUs"), iconSpriteName, Enums.TileType.button, Enums.TileColorShem.Pink, false);
        }
        else
        {
            tileData.UpdateTileData(Localization.Get("lbl_rateUs"), iconSpriteName, Enums.TileType.button, Enums.TileColorShem.Pink, false);
        }

        return tileData;
    }

    public int GetPriority()
    {
        return ( PlayerPrefs.GetInt("RateUsShowed", 0) < showRateUsMaxShow ) ? ((CheckRateUs()) ? showRateUsPriority : 0) : 0;
    }

    public string GetTileText()
    {
        return string.Empty;
    }

    public void OnTileShow()
    {
        rateUsShowAnaliticsEventTrigger.TriggerEvent();
        PlayerPrefs.SetInt("RateUsShowed", PlayerPrefs.GetInt("RateUsShowed", 0) + 1);
        PlayerPrefs.Save();
        ResetParametrs();
    }

    public void OnClickEvent()
    {
        rateUsClickAnaliticsEventTrigger.TriggerEvent();
#if UNITY_IOS
        NativePluginManager.OpenReviewPage(iosId);
#else
        NativePluginManager.OpenReviewPage(androidId);
#endif
        PlayerPrefs.SetInt(_neverAskAgainKey, 1);
        PlayerPrefs.Save();
        Messenger.Broadcast("UpdateTile", tileData);
        ViewManager.Instance.ReloadLoseView();
    }

    public bool RateUsNeverShow()
    {
        return PlayerPrefs.HasKey(_neverAskAgainKey);
    }

    public bool CheckRateUs()
    {
        return (IsNetworkAvailable() && !PlayerPrefs.HasKey(_neverAskAgainKey) && AllowRateUsShow() );
    }

    private bool AllowRateUsShow()
    {
        if( startRateUsAfterGame != 0
            && startRateUsAfterGame <= countGame )
        {
            if( PlayerPrefs.GetInt( _gamesPlayedKey, 0 ) >= showRateUsGameGap
                || PlayerPrefs.GetInt( _gamesPlayedKey, -1 ) == -1 )//Первый раз, когда еще не сохранялся int в PlayerPrefs для _gamesPlayedKey
            {
                return true;
            }
            else if(showRateUsGapTime != 0 
                 && CooldownTime == 0 )
            {
                return true;
            }
            else if( CooldownTime > 0
                && TimeUtils.GetTimeStamp() > CooldownTime )
            {
                return true;
            }

            return false;
        }

        return false;
    }

    public void ClearHistory()
    {
        PlayerPrefs.DeleteKey(_neverAskAgainKey);
        PlayerPrefs.DeleteKey(_gamesPlayedKey);
        PlayerPrefs.Save();
    }

    private bool IsNetworkAvailable()
    {
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }

        return false;
    }

    private void ResetParametrs()
    {
        CooldownTime = TimeUtils.GetTimeStamp() + showRateUsGapTime;
        PlayerPrefs.SetInt(_gamesPlayedKey, 0);
        PlayerPrefs.Save();
    }

    private void Start()
    {
        if (PlayerPrefs.GetString("Version", Version.BundleVersion) != Version.BundleVersion)
        {
            PlayerPrefs.SetInt("RateUsShowed", 0);
        }

        PlayerPrefs.SetString("Version", Version.BundleVersion);
        PlayerPrefs.Save();

        PlayerController.onCountChange += OnCountChange;
    }

    private void OnCountChange()
    {
        PlayerPrefs.SetInt(_gamesPlayedKey, PlayerPrefs.GetInt(_gamesPlayedKey, 0) + 1);
        PlayerPrefs.Save();
    }
}
