/*
 * Forwards trigger enter and exit from this collider's object to its Platform; Start throws if
 * either reference is unassigned.
 */
using System;
using UnityEngine;

public class PlatformCollider : MonoBehaviour
{
    public Platform platform;

    public Collider platformCollider;

    void Start()
    {
        if (platformCollider == null)
        {
            throw new Exception("platform collider is null");
        }
        if (platform == null)
        {
            throw new Exception("platform is null");
        }
    }

    /// <summary>
    /// Only switches the referenced collider on or off.
    /// </summary>
    void OnColliderEnadle(bool isEnable)
    {
        platformCollider.enabled = isEnable;
    }

    public void OnTriggerEnter(Collider other)
    {
        platform.OnTriggerEnter(other);
    }

    public void OnTriggerExit(Collider other)
    {
        platform.OnTriggerExit(other);
    }
}
