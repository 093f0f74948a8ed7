using UnityEngine;

// Deals the platforms of a level: the level settings of the breakpoint reached pick a level scenario by
// weight, the scenario gives its platforms one by one, and at its end the next one is picked.
public class ScenarioController
{
    private static ScenarioController instance;

    public static ScenarioController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ScenarioController();
            }
            return instance;
        }
    }

    private LevelScenario currentScenario;
    private ScenarioId currentScenarioId;
    private int scenarioPlatformCounter;
    private int platformCounter;

    // a new level starts from the first breakpoint
    public void Init()
    {
        currentScenario = null;
        currentScenarioId = null;
        scenarioPlatformCounter = 0;
        platformCounter = 0;
    }

    public ScenarioComponent GetNextComponent()
    {
        if (currentScenario == null || currentScenario.levelScenarioObjects.IsScenarioEnd())
        {
            StartNextScenario();
        }

        ScenarioComponent component = currentScenario != null
            ? currentScenario.levelScenarioObjects.GetNextPlatform(scenarioPlatformCounter++, currentScenarioId)
            : new ScenarioComponent(PlatformManager.Instance.GetNextPlatform());

        // the character starts on the level's first platform: a crystal there would be caught without a move
        if (platformCounter == 0 && component.CoinsType != Enums.CoinsType.none)
        {
            component = new ScenarioComponent(component.PlatformType, Enums.CoinsType.none, component.WakeUpProbability, component.TimedPlatformDelay);
        }

        // a switcher lays two platforms, so two points of score
        platformCounter += component.PlatformType == Enums.PlatformType.Switcher ? 2 : 1;
        return component;
    }

    private void StartNextScenario()
    {
        currentScenario = null;
        currentScenarioId = GetRandomScenarioId(GetLevelSettings(platformCounter));
        if (currentScenarioId == null)
        {
            return;
        }

        currentScenario = SettingsManager.Instance.levelScenario.Find(s => s.levelScenarioID == currentScenarioId.scenarioId && s.levelScenarioObjects != null);
        if (currentScenario != null)
        {
            currentScenario.levelScenarioObjects.ResetScenario();
            scenarioPlatformCounter = 0;
        }
    }

    // the last level settings whose breakpoint the score has reached (they are sorted by breakpoint)
    private LevelSettings GetLevelSettings(int score)
    {
        LevelSettings result = null;
        foreach (LevelSettings levelSettings in SettingsManager.Instance.levelSettings)
        {
            if (result == null || levelSettings.breakPointScore <= score)
            {
                result = levelSettings;
            }
        }
        return result;
    }

    private ScenarioId GetRandomScenarioId(LevelSettings levelSettings)
    {
        if (levelSettings == null || levelSettings.scenarioId.Count == 0)
        {
            return null;
        }

        int total = 0;
        foreach (ScenarioId scenarioId in levelSettings.scenarioId)
        {
            total += scenarioId.probability;
        }

        int value = Random.Range(0, total);
        foreach (ScenarioId scenarioId in levelSettings.scenarioId)
        {
            value -= scenarioId.probability;
            if (value < 0)
            {
                return scenarioId;
            }
        }
        return levelSettings.scenarioId[levelSettings.scenarioId.Count - 1];
    }
}
