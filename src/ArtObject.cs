/*
 * Plays an art object's animation by polling its Animator every half second and destroying the
 * GameObject once the base layer's current state reaches its end.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ArtObject : AbstractArtObject
{

    public override void PlayAnimation()
    {
        StartCoroutine(WaitAndDestroy());
    }

    private IEnumerator WaitAndDestroy()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            AnimatorStateInfo animClipInfo = animator.GetCurrentAnimatorStateInfo(0);
            // normalizedTime reaches 1 at the end of one pass through the state.
            if (animClipInfo.normalizedTime >= 1f)
            {
                Destroy(gameObject);
            }
        }
    }
}
