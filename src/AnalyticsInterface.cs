using System.Collections.Generic;
using UnityEngine;

public abstract class AnalyticsInterface : MonoBehaviour
{
	public abstract void LogEvent(string eventName, Dictionary<string, string> parameters);

	/// <summary>
	/// Defaults here apply to calls made through this type, whatever an override declares.
	/// </summary>
	public abstract void GA_BusinessEvent(string eventName, string currency, int amount, string itemType = "Purchase", string cartType = "Shop", string receipt = null, string signature = null);
}
