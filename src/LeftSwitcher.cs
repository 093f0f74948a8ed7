/*
 * Adds no members, so it behaves exactly as Switcher and differs only in type.
 */
using UnityEngine;

public class LeftSwitcher : Switcher
{
}
