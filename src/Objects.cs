/*
 * Abstract base for scenarios: it holds the platform count, the position counters, and the coin
 * and delay settings that subclasses read and advance, with coin and delay defaults taken from
 * SettingsManager when an instance is created.
 */
using System.Collections;


public abstract class Objects
{
    public string name;
    
    protected int countOfPlatforms;
    protected int index;

    /// <summary>
    /// -1 means no platform count has been accepted yet; each ResetScenario restores it.
    /// </summary>
    protected int firstCounter = -1;

    protected int coinsCount = SettingsManager.Instance.CoinCountDefault;
    protected int coinsProbability = SettingsManager.Instance.CoinWageDefault;
    protected Enums.CoinsType coinsType = SettingsManager.Instance.CoinTypeDefault;

    public float probability;

    protected float timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;

    public abstract Hashtable ToJson();

    public abstract Enums.PlatformType GetNextPltform(int countOfPlatform);

    public abstract ScenarioComponent GetNextPlatform(int countOfPlatform, ScenarioId scenarioId);

    public abstract void ResetScenario();
    
    public abstract bool IsScenarioEnd();

    public Objects(){}

    public Objects(Hashtable json){}
}
