/*
 * Holds a breakpoint, a gap range and a weighted list of scene prop elements; a null list becomes
 * an empty one.
 */
using System.Collections.Generic;

public class ArtObjectData
{
    public int brekopint;

    public int scenePropsGapMin;

    public int scenePropsGapMax;

    public List<ArtObjectElementData> scenePropsList;

    public ArtObjectData(int _brekopint, int _scenePropsGapMin, int _scenePropsGapMax, List<ArtObjectElementData> _scenePropsList)
    {
        this.brekopint = _brekopint;
        this.scenePropsGapMin = _scenePropsGapMin;
        this.scenePropsGapMax = _scenePropsGapMax;
        this.scenePropsList = _scenePropsList ?? new List<ArtObjectElementData>();
    }

    // weighted pick of an art element id by artProbability; -1 when there is none
    public int GetRandomElement()
    {
        int fullWage = 0;
        foreach (ArtObjectElementData element in scenePropsList)
        {
            fullWage += element.artProbability;
        }

        if (fullWage <= 0)
        {
            return -1;
        }

        // Range excludes its upper bound: weights 2, 0, 3 give a total of 5, draws 0–1 pick the
        // first element, draws 2–4 pick the third, and a zero weight is never picked.
        int randomValue = UnityEngine.Random.Range(0, fullWage);
        foreach (ArtObjectElementData element in scenePropsList)
        {
            if (randomValue < element.artProbability)
            {
                return element.artElement;
            }
            randomValue -= element.artProbability;
        }
        // With non-negative weights and a positive total, the loop above always returns before
        // this line.
        return scenePropsList[scenePropsList.Count - 1].artElement;
    }
}
