using System.Collections;
using UnityEngine;

// A timed platform with an attacker hanging under it: the attacker bites the character on its part, the
// timed platform a turn below, unless the character crouches. The character may land on it as on a timed one.
public class AttackerPlatform : TimedPlatform
{
    private const float saveMeDuration = 2.3f;

    [SerializeField] private ParticleSystem attackerEatParticle;
    [SerializeField] private float heightPartAttackerEat = 1f;

    private Platform platformForAttacker;

    public void SetPlatformForAttacker(Platform platform)
    {
        platformForAttacker = platform;
    }

    // its crouch hint is for the character on its part below (TimedPlatform.ExecuteHint), not on itself
    public override void ExecuteHint()
    {
        if (additionalHintObject != null)
        {
            additionalHintObject.ExecuteHint(this);
        }
    }

    public void PlayAttaAnimation(bool inAir)
    {
        anim.SetTrigger(inAir ? "AttackInAir" : "AttackDown");
    }

    public void PlayCharacterDied()
    {
        anim.SetBool("attackerEat", true);
    }

    public void AttackerEatStartParticleSystem()
    {
        Vector3 position = platformForAttacker.destinationTransform.position;
        position.y += heightPartAttackerEat;
        attackerEatParticle.transform.position = position;
        attackerEatParticle.Play();
    }

    // the attacker gives the eaten character back
    public void PlayCharacterSaveMe()
    {
        anim.SetBool("attackerEat", false);
        anim.SetTrigger("saveMeActivate");
        StartCoroutine(WaitAndReleaseCharacter());
    }

    private IEnumerator WaitAndReleaseCharacter()
    {
        yield return new WaitForSeconds(saveMeDuration);
        PlayerController.Instance.ResetEatState();
    }

    public void SetAnimationStateDeathAttacker()
    {
        anim.Play("attack_down", 0, 1f);
    }
}
