/*
 * Spawns decorative art objects under artObjectRoot at random intervals during a game, with the
 * set chosen by the current score. On each score change it picks the ArtObjectData whose
 * breakpoint the score has reached. When that entry differs from the current one, it restarts the
 * single spawn coroutine with it. Each tick clones the template from listAbstractArtObject whose
 * id the data picks, places it at a random offset and plays its animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DecorController : Singleton<DecorController>
{
	[SerializeField] GameObject artObjectRoot;
    [SerializeField] List<AbstractArtObject> listAbstractArtObject = new List<AbstractArtObject>();
    List<ArtObjectData> listOfArtObject => SettingsManager.Instance.settings.artObjectData;
    private ArtObjectData currentArtObject;

    private Coroutine artObjectsCoroutina;

    void Start()
    {
        ScoreManager.onScoreValueChangeAction += OnScoreChange;
    }

    public void OnStartGame()
    {
        // Stops the spawn loop and destroys earlier clones before restarting from the entry for
        // score 0.
        ClearObjects();
        currentArtObject = GetCurrentArtObjectData(0);
        StartArtObjects(currentArtObject);
    }

    public void ClearObjects()
    {
        if(artObjectsCoroutina != null)
            StopCoroutine(artObjectsCoroutina);

        NGUITools.DestroyChildren(artObjectRoot.transform);
    }

    protected void OnScoreChange(int currentScore)
    {
        if (currentArtObject != GetCurrentArtObjectData(currentScore))
        {
            currentArtObject = GetCurrentArtObjectData(currentScore);
            StartArtObjects(currentArtObject);
        }
    }

    /// <summary>
    /// Walks the list in order, keeping the last entry whose brekopint the score has reached, and
    /// returns at the first entry above it. With breakpoints 0, 50 and 100 and a score of 70, it
    /// returns the 50 entry. It returns null when the score reaches no entry.
    /// </summary>
    ArtObjectData GetCurrentArtObjectData(int currentScore)
    {
        ArtObjectData tempo = null;
        for (int i = 0; i < listOfArtObject.Count; i++)
        {
            if (currentScore >= listOfArtObject[i].brekopint)
            {
                tempo = listOfArtObject[i];
            }
            else
            {
                if (tempo != null)
                    return tempo;
            }
        }
        return tempo;
    }
    private void StartArtObjects(ArtObjectData _currentArtObject)
    {
        // A skin with disableArtObjects set stops any new spawn loop from starting, but a loop
        // that is already running is left as it is.
        if (SkinsController.Instance.CurrentSkin.GetComponent<Skin>().disableArtObjects)
        {
            return;
        }
        if (_currentArtObject != null)
        {
            if(artObjectsCoroutina != null)
                StopCoroutine(artObjectsCoroutina);
            
            artObjectsCoroutina = StartCoroutine(ArtObjectsCoroutina(_currentArtObject));
        }
    }
    IEnumerator ArtObjectsCoroutina(ArtObjectData artObjectData)
    {
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(artObjectData.scenePropsGapMin, artObjectData.scenePropsGapMax));
            PlayArtObject(artObjectData.GetRandomElement());
        }
    }
    void PlayArtObject(int idArtObject)
    {
        AbstractArtObject src = listAbstractArtObject.Find(p => p.GetArtObjectId == idArtObject);
        if (src != null)
        {
            GameObject go = NGUITools.AddChild(artObjectRoot, src.gameObject);
            AbstractArtObject artObject = go.GetComponent<AbstractArtObject>();
            // The offsets are ints, so Random.Range excludes the upper bound: an xOffset of 100
            // places the clone from -100 to 99.
            int xrand = UnityEngine.Random.Range(-artObject.xOffset, artObject.xOffset);
            int yrand = UnityEngine.Random.Range(-artObject.yOffset, artObject.yOffset);
            go.transform.localPosition = new Vector3(xrand, yrand, 0f);
            go.GetComponent<AbstractArtObject>().PlayAnimation();
        }
    }

}
