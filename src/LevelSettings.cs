/*
 * One difficulty step of a level: from breakPointScore on, ScenarioController picks scenarios from
 * scenarioId by their weights.
 */
using System.Collections;
using System.Collections.Generic;

public class LevelSettings
{
    public int breakPointScore;

    public List<ScenarioId> scenarioId = new List<ScenarioId>();

    public LevelSettings(int _breakPointScore, List<ScenarioId> _scenarioId)
    {
        this.breakPointScore = _breakPointScore;
        this.scenarioId = _scenarioId;
    }

    /// <summary>
    /// Maps each scenario id to its probability. A duplicate id keeps the last probability, and
    /// breakPointScore is not written.
    /// </summary>
    public Hashtable ToJson()
    {
        Hashtable json = new Hashtable();
        foreach (ScenarioId item in scenarioId)
        {
            json[item.scenarioId] = item.probability;
        }
        return json;
    }
}
