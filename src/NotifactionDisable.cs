/*
 * Notification implementation whose methods ignore their arguments and do nothing.
 */
using System;

public class NotifactionDisable : INotification
{
	public NotifactionDisable ()
	{

	}

	public void NotificationMessage (string message, DateTime newDate, bool isRepeatDay)
	{
	}

	public void CleanNotification ()
	{
	}
}
