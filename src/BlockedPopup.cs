/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using System;
using DoozyUI;
using UnityEngine;
using Object = UnityEngine.Object;

public class BlockedPopup : MonoBehaviour
{ 
    
}
