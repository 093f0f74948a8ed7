using UnityEngine;

// The best-score marker on the platform whose number equals the best score.
public class BestScoreObject : MonoBehaviour
{
    private void OnEnable()
    {
        Messenger.AddListener("BestObjectDestroy", DestroyObject);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("BestObjectDestroy", DestroyObject);
    }

    public void DestroyObject()
    {
        Singleton<ScoreManager>.Instance.PLayParticleSystem(transform);
        Destroy(gameObject);
    }
}
