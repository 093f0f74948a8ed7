/*
 * Describes one platform to spawn: its type, coin kind, wake-up probability and timed-platform
 * delay. Fields are private and have only getters, so an instance never changes after it is built.
 * The shorter constructors fill in missing values from SettingsManager when the object is created,
 * so later settings changes do not affect existing instances. Coins default to none.
 */
using UnityEngine;

public class ScenarioComponent {
    private Enums.PlatformType platformType;
    private Enums.CoinsType coinsType;
    /// <summary>
    /// These initializers also read SettingsManager, so every constructor needs
    /// SettingsManager.Instance to be set. This holds even for the four-argument constructor, which
    /// overwrites both values.
    /// </summary>
    private int wakeUpProbability = SettingsManager.Instance.WakeUpProbability;
    private float timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;
    
    public ScenarioComponent(Enums.PlatformType _platformType) {
        this.platformType = _platformType;
        this.coinsType = Enums.CoinsType.none;
        this.wakeUpProbability = SettingsManager.Instance.WakeUpProbability;
        this.timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;
    }
    
    /// <summary>
    /// Takes the probability from the caller but still reads the delay from settings.
    /// </summary>
    public ScenarioComponent(Enums.PlatformType _platformType, Enums.CoinsType _coinsType, int _wakeUpProbability) {
        this.platformType = _platformType;
        this.coinsType = _coinsType;
        this.wakeUpProbability = _wakeUpProbability;
        this.timedPlatformDelay = SettingsManager.Instance.TimedPlatformDelay;
    }
    
    public ScenarioComponent(Enums.PlatformType _platformType, Enums.CoinsType _coinsType, int _wakeUpProbability, float _timedPlatformDelay) {
        this.platformType = _platformType;
        this.coinsType = _coinsType;
        this.wakeUpProbability = _wakeUpProbability;
        this.timedPlatformDelay = _timedPlatformDelay;
    }
    
    public Enums.PlatformType PlatformType {
        get {
            return this.platformType;
        }
    }
    
    public Enums.CoinsType CoinsType {
        get {
            return this.coinsType;
        }
    }
    
    public int WakeUpProbability {
        get {
            return this.wakeUpProbability;
        }
    }
    
    public float TimedPlatformDelay {
        get {
            return this.timedPlatformDelay;
        }
    }
}
