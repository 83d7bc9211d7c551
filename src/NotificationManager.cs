using UnityEngine;
using System;

public class NotificationManager : MonoBehaviour
{
	INotification notifaction;

	public static NotificationManager Instance
	{
		get { return Singleton<NotificationManager>.Instance; }
	}

	public void NotificationMessage(string message, int hour, bool isRepeatDay)
	{
		int year = DateTime.Now.Year;
		int month = DateTime.Now.Month;
		int day = DateTime.Now.Day;
		DateTime newDate = new DateTime(year, month, day, hour, 0, 0);
		NotificationMessage(message, newDate, isRepeatDay);
	}

	public void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
	{
		DEBUG.Log(string.Format("Set a notification [{0}]: {1}", newDate, message));
		notifaction.NotificationMessage(message, newDate, isRepeatDay);
	}

	void Awake()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		notifaction = new NotifactionAndroid();
		CleanNotification();
		#else
		notifaction = new NotifactionDisable();
		#endif
	}

	public void OnApplicationPause (bool pause)
	{
		if(!pause) {
			CleanNotification();
		}
	}

	public void CleanNotification()
	{
		notifaction.CleanNotification();
	}
}
