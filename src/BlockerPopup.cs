/*
 * Declares a Popup subclass that adds no members of its own.
 */
using DoozyUI;
using UnityEngine;

public class BlockerPopup : Popup {
}
