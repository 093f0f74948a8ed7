/*
 * Forwards a player's trigger contact to the linked platform's attacker handler, and does nothing
 * when no platform is assigned.
 */
using UnityEngine;

public class ColliderTrigger : MonoBehaviour
{
    public Platform platform;

	public virtual void OnTriggerEnter(Collider other) 
    {
        if(other.CompareTag(Tag.Player))
        {
            if(platform != null)
            {
                platform.OnColliderAttackerEnter(other);   
            }
        }
	}
}
