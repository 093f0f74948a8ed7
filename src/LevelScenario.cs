/*
 * Pairs an integer ID with one scenario object and hands serialization to that object.
 */
using System.Collections;

public class LevelScenario
{
    public int levelScenarioID;

    public Objects levelScenarioObjects;

    public LevelScenario()
    {
    }

    public LevelScenario( int key, Objects _levelScenarioObject )
    {
        this.levelScenarioID = key;
        this.levelScenarioObjects = _levelScenarioObject;
    }

    public Hashtable ToJson()
    {
        // With no object this returns null, which LevelData writes as that ID's value.
        if (levelScenarioObjects != null)
        {
            return levelScenarioObjects.ToJson();
        }
        else
        {
            return null;
        }
    }
}
