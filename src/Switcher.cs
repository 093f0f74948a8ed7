/*
 * Sets up a pair of platforms as TIMED, both using the given scenario's wake-up probability and
 * delay. A coin flip decides which platform keeps the scenario's coins; the other gets none. The
 * two platforms are then numbered from the caller's counter, and ScoreManager decides for each
 * number whether it shows the best-score object.
 */
using static Enums;
using UnityEngine;

public class Switcher : MonoBehaviour
{
    public Platform startPlatform;
    public Platform endPlatform;
    public Transform cameraPopint;
    public Transform cameraPopintImagination;
    public global::Enums.PlatformDirection switcherDirection;

    public void OnEnable()
    {
    }

    public void Init(ScenarioComponent scenarioComponent, ref int countOfPlatform)
    {
        var randomScenario = new ScenarioComponent(PlatformType.TIMED, CoinsType.none, scenarioComponent.WakeUpProbability, scenarioComponent.TimedPlatformDelay);
        var mainScenario = new ScenarioComponent(PlatformType.TIMED, scenarioComponent.CoinsType, scenarioComponent.WakeUpProbability, scenarioComponent.TimedPlatformDelay);
        // The integer overload excludes its upper bound, so this yields 0 or 1 with equal chance.
        if (Random.Range(0, 2) == 1)
        {
            endPlatform.Init(randomScenario);
            startPlatform.Init(mainScenario);
        }
        else
        {
            endPlatform.Init(mainScenario);
            startPlatform.Init(randomScenario);
        }

        
        // The counter is passed by ref and incremented twice, so starting from 7, start gets 8,
        // end gets 9, and the caller's counter ends at 9.
        CheckBestScoreObject(startPlatform, ++countOfPlatform);
        CheckBestScoreObject(endPlatform, ++countOfPlatform);
    }
    private void CheckBestScoreObject(Platform targetPlatform, int countOfPlatform)
    {
        if (Singleton<ScoreManager>.Instance.InstantiateBestObhect(countOfPlatform))
        {
            targetPlatform.ActivateBestScoreObject();
        }
    }
    
}
