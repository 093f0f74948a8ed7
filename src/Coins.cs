/*
 * Makes a coin grow in when enabled and play its shine. On any trigger contact it plays a pickup
 * burst, and when the collider is tagged as the player it reports the coin to CoinsController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coins : MonoBehaviour
{
    public Enums.CoinsType coinType;

    public int countOfCoints;

    public float speed = 23.0f;

    public ParticleSystem itemPickUp;

    public ParticleSystem itemShiny;

    public ParticleDestroyer ParticleDestroyer;

    public void OnEnable()
    {
        StartCoroutine(ScaleObject());
        itemShiny.Play();   
    }

    public void OnDisable()
    {
    }

    public void OnTriggerEnter(Collider other)
    {
        // The effect plays for any collider; only a collider with the Player tag reaches
        // CatchCoins.
        itemPickUp.Play();
        // The pickup effect is detached so it keeps playing independently, and ParticleDestroyer
        // is given it to handle.
        itemPickUp.transform.parent = null;
        ParticleDestroyer.StartActivate(itemPickUp, true);

        OnCoinsCatch(other);
    }

    private void OnCoinsCatch(Collider collider)
    {
        if (collider.CompareTag(Tag.Player))
        {
            CoinsController.Instance.CatchCoins(this);
        }
    }

    /// <summary>
    /// Each frame adds Time.deltaTime / speed to every axis. With speed 23, growing from 0 to 1
    /// takes about 23 seconds. The loop ends once x passes 1, and the scale is then snapped to
    /// exactly one.
    /// </summary>
    IEnumerator ScaleObject()
    {
        while (transform.localScale.x <= 1)
        {
            var t = Time.deltaTime / speed;
            yield return null;
            transform.localScale += new Vector3(t, t, t);
        }
        transform.localScale = Vector3.one;
    }
}
