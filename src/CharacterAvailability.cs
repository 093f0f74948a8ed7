/*
 * Three character availability states, with Unavailable pinned to -1, so Locked is 0 and Available
 * is 1.
 */
using UnityEngine;

public enum CharacterAvailability
{
	Unavailable = -1,
	Locked,
	Available
}
