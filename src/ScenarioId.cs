/// <summary>
/// Weight entry for one scenario in a LevelSettings: scenarioId names a LevelScenario, and
/// probability is its pick weight against the others in the same list.
/// </summary>
public class ScenarioId
{
    public int scenarioId;

    public int probability;

    public int wakeUpProbability;

    public float timeDelayBeforeOpen;

    public ScenarioId(int _scenarioId, int _probability, int _wakeUpProbability, float _timeDelayBeforeOpen)
    {
        this.scenarioId = _scenarioId;
        this.probability = _probability;
        this.wakeUpProbability = _wakeUpProbability;
        this.timeDelayBeforeOpen = _timeDelayBeforeOpen;
    }
}
