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

    // the character that jumps back onto it is eaten, as on every platform of the tower
    public override void OnJumpPlayerPrevious()
    {
        PlayerController.Instance.PutCharGameOver();
        StopAllCoroutines();
        base.OnJumpPlayerPrevious();
        StartCoroutine(WaitAndEatCharacter());
        LevelController.Instance.GameOver(Enums.DeathType.EATEN);
    }

    private IEnumerator WaitAndEatCharacter()
    {
        yield return new WaitForSeconds(0.25f);
        anim.SetTrigger("attackPrevious");
        yield return new WaitForSeconds(0.2f);
        PlayerController.Instance.StartScaleToZero();
        PlayerController.Instance.PlayEatAudio();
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
