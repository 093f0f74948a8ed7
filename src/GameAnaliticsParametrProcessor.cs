using GameAnalyticsSDK;

public static class GameAnaliticsParametrProcessor
{
    private static int _coinsEarned;

    /// <summary>
    /// Crystals earned by the last reward; each new value is sent to analytics with its amount.
    /// </summary>
    public static int coinsEarned
    {
        get { return _coinsEarned; }
        set
        {
            _coinsEarned = value;
            GameAnalytics.NewDesignEvent("Crystals:Earned", value);
        }
    }
}
