using System.Collections;
using UnityEngine;

// A plain platform: it holds the character as long as it likes and never attacks.
public class DefaultPlatform : Platform
{
    private const float saveMeDuration = 2.3f;

    public override void PlayerJumpedOnPlatform(Collider other)
    {
        if (PlayerController.Instance.isFalling)
        {
            PlayFallParticleEffect();
        }
        else
        {
            StartJumParticleSystem();
        }
    }

    public override void ExecuteSaveMe()
    {
        base.ExecuteSaveMe();
        StartCoroutine(WaitAndResetEatState());
    }

    private IEnumerator WaitAndResetEatState()
    {
        yield return new WaitForSeconds(saveMeDuration);
        PlayerController.Instance.ResetEatState();
    }
}
