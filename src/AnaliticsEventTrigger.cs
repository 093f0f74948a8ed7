/*
 * Logs eventName through GameAnalyticsManager; a null or empty name logs nothing.
 */
using UnityEngine;

public class AnaliticsEventTrigger : MonoBehaviour
{
    public string eventName;

    public void TriggerEvent()
    {
        if (!string.IsNullOrEmpty(eventName))
        {
            GameAnalyticsManager.Instance.LogEvent(eventName, null);
        }
    }
}
