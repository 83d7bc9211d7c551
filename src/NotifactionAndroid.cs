/*
 * Schedules local notifications through an Android Java object. Each notification gets a
 * sequential ID kept in PlayerPrefs, so IDs continue across sessions, and clearing resets the
 * counter to zero.
 */
using UnityEngine;
using System;

public class NotifactionAndroid: INotification
{
	const string KEY = "NotificationID";

	AndroidJavaObject notifaction;
	int id;
	public NotifactionAndroid() {
		id = PlayerPrefs.GetInt(KEY, 0);
		notifaction = new AndroidJavaObject("com.lanbenex.localnotification.LocalNotification");
	}

	public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
	{
		notifaction.CallStatic("showNotification", id, message, ConvertTimeMillis(newDate));
		id++;
		PlayerPrefs.SetInt(KEY, id);
	}

	public void CleanNotification ()
	{
		notifaction.CallStatic("clearAllNotifications");
		id = 0;
		PlayerPrefs.SetInt(KEY, id);
	}

	/// <summary>
	/// Milliseconds since the Unix epoch in UTC; local dates are converted to UTC first.
	/// </summary>
	private static long ConvertTimeMillis(DateTime date) {
		return (long) (new System.TimeSpan(date.ToUniversalTime().Ticks - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).Ticks)).TotalMilliseconds;
	}
}
