/*
 * A trigger volume that ends the game as a fall death when a collider tagged as the player enters
 * it.
 */
using UnityEngine;


public class SwitcherEndCollider : MonoBehaviour
{
	public virtual void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag(Tag.Player))
		{	
			PlayerController.Instance.OnGameOverAction(Enums.DeathType.FALL);	
		}
	}
}
