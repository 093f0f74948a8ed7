using System.Collections;
using UnityEngine;

// Sits on the particle's own object, so that it keeps running after the owner is switched off.
public class ParticleDestroyer : MonoBehaviour
{
    public float lifeTime = 2f;

    public void StartActivate(ParticleSystem particle, bool destroyAfter)
    {
        StartCoroutine(WaitAndFinish(particle, destroyAfter));
    }

    private IEnumerator WaitAndFinish(ParticleSystem particle, bool destroyAfter)
    {
        yield return new WaitForSeconds(lifeTime);
        if (destroyAfter)
        {
            Destroy(particle.gameObject);
        }
        else
        {
            particle.Stop();
        }
    }
}
