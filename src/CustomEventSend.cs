/*
 * Fires a MasterAudio custom event at the object's position each time it is enabled, if effects
 * are on and a name is set.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class CustomEventSend : MonoBehaviour
{
    public string customEventName;

    private void OnEnable()
    {
        if (SoundExtensions.IsEffectsOn && !string.IsNullOrEmpty(customEventName))
        {
            MasterAudio.FireCustomEvent(customEventName, transform.position);
        }
    }
}
