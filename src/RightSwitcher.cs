/*
 * A Switcher subtype that adds no members of its own.
 */
using UnityEngine;

public class RightSwitcher : Switcher
{
}
