/*
 * Keeps the current score and the best score in PlayerPrefs behind static properties, raising
 * static events on each change. Each assignment to score is saved and is also passed to the
 * highScore setter when it reaches or beats the stored best. That setter stores a new best,
 * broadcasts BestObjectDestroy and plays a success sound at most once per game. OnGameStartAction
 * resets the score and increments a persisted game counter, and the sound is suppressed until that
 * counter exceeds 1.
 */
using System.Collections;
using UnityEngine;

public class ScoreManager : Singleton<ScoreManager>
{
    // player pref keys
    const string pp_highScore = "pp_highScore";
    const string pp_Score = "pp_Score";


    /// <summary>
    /// Both events start with an empty delegate, so they can be invoked without a null check.
    /// </summary>
    public static System.Action<int> onScoreValueChangeAction = delegate { };
    public static System.Action<int> onBestScoreValueChangeAction = delegate { };
    /// <summary>
    /// While true, the highScore setter returns at once and stores nothing.
    /// </summary>
    public static bool loading = true;

    [SerializeField] private AudioSource successAudio;
    [SerializeField] private ParticleSystem bestScoreParticleSyste;
    [SerializeField] private BestScoreObject bestScoreObjectPrefab;

    /// <summary>
    /// Limits the best-score sound to one per game; OnGameStartAction sets it back to true.
    /// </summary>
    private bool playBestScoreAudio = true;

    protected override void Awake()
    {
        base.Awake();
        LevelController.onGameStartAction += OnGameStartAction;
    }

    void OnDestroy()
    {
        LevelController.onGameStartAction -= OnGameStartAction;
    }

    void OnGameStartAction()
    {
        score = 0;
        playBestScoreAudio = true;


        // Persisted count of game starts; the best-score sound needs it above 1, so it stays
        // silent during the first game ever played.
        int count = PlayerPrefs.GetInt("gameCountSound", 0);
        PlayerPrefs.SetInt("gameCountSound",++count);
        PlayerPrefs.Save();
    }

    public void IncrementScore()
    {
        score++;
    }

    public BestScoreObject BestScoreObjectPrefab
    {
        get { return bestScoreObjectPrefab; }
    }

    /// <summary>
	/// Gets or sets the high score value.
	/// </summary>
	public static int highScore
    {
        get
        {
            return PlayerPrefs.GetInt(pp_highScore, 0);
        }
        // A new best plays the sound after a 0.4 second delay and is saved. A tie plays the sound
        // at once and saves nothing.
        private set 
        {
            if (loading) return;
            if (value > highScore)
            {
                if (Instance.playBestScoreAudio && PlayerPrefs.GetInt("gameCountSound", 0) > 1)
                {
                    Instance.StartCoroutine(WaitAndPlayEffect());
                    
                    Instance.playBestScoreAudio = false;

                }
                Messenger.Broadcast("BestObjectDestroy");
                PlayerPrefs.SetInt(pp_highScore, value);
                PlayerPrefs.Save();
            }
            else if (value == highScore && Instance.playBestScoreAudio &&
                     PlayerPrefs.GetInt("gameCountSound", 0) > 1)
            {
                Instance.successAudio.PlayEffect(true);
                Instance.playBestScoreAudio = false;
            }
        }
    }

    private static IEnumerator WaitAndPlayEffect()
    {
        yield return new WaitForSeconds(0.4f);
        Instance.successAudio.PlayEffect(true);
    }
    /// <summary>
    /// Gets or sets the score value.
    /// Computes for high score
    /// </summary>
    public static int score
    {
        get
        {
            return PlayerPrefs.GetInt(pp_Score, 0);
        }
        private set
        {
            // Using >= lets a tie reach the highScore setter for its sound, so
            // onBestScoreValueChangeAction also fires on ties.
            if (value >= highScore)
            {
                highScore = value;
                onBestScoreValueChangeAction(value);   
            }
            onScoreValueChangeAction(value);
            PlayerPrefs.SetInt(pp_Score, value);
            PlayerPrefs.Save();
        }
    }

    public bool InstantiateBestObhect(int countOfPlatform)
    {
        // True when the platform count is one past the best, so a best of 5 matches platform 6; a
        // best of 0 never matches.
        if (highScore >= 1 && (highScore+ 1) == countOfPlatform)
        {
            return true;
        }
        return false;
    }

    public void HideBestScore()
    {
        Messenger.Broadcast("BestObjectDestroy");
    }

    /// <summary>
    /// Moves the shared particle system to the given transform at three times unit scale, then
    /// plays it.
    /// </summary>
    public void PLayParticleSystem(Transform wordPosition)
    {

        bestScoreParticleSyste.transform.localScale = Vector3.one * 3f;
        bestScoreParticleSyste.transform.position = wordPosition.position;

        bestScoreParticleSyste.Play();
    }
}
