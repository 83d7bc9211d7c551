using System;

/// <summary>
/// A platform's local notifications, as NotificationManager uses them.
/// </summary>
public interface INotification
{
    void NotificationMessage(string message, DateTime newDate, bool isRepeatDay);

    void CleanNotification();
}
