/*
 * Keeps the daily reminder switch in PlayerPrefs as 1 or 0; an unset key counts as on.
 */
using UnityEngine;

public static class DailyReminderAlert
{
	private const string notificationKey = "DailyReminderNotificationOn";

	public static bool isNotificationOn
	{
		get
		{
			return PlayerPrefs.GetInt(notificationKey, 1) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(notificationKey, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
