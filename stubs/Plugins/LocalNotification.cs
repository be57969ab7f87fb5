/* Stand-in for the LocalNotification plug-in (used by src/NotificationsManager.cs): keeps the
 * scheduled notifications, printing each one (id, delay, title, text) and each cancel. */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class LocalNotification
{
    class Scheduled
    {
        public string title;
        public string message;
        public DateTime due;
    }

    static readonly Dictionary<int, Scheduled> notifications = new Dictionary<int, Scheduled>();

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color bgColor,
        bool sound, bool vibrate, bool lights, string bigIcon)
    {
        notifications[id] = new Scheduled { title = title, message = message, due = DateTime.Now + delay };
        Debug.Log("LocalNotification: scheduled #" + id + " in "
            + delay.TotalSeconds.ToString("0.###", CultureInfo.InvariantCulture) + " s: \""
            + title + "\" \"" + message + "\"");
    }

    public static void CancelNotification(int id)
    {
        if (notifications.Remove(id))
        {
            Debug.Log("LocalNotification: cancelled #" + id);
        }
        else
        {
            Debug.Log("LocalNotification: cancel #" + id + ", none scheduled");
        }
    }

    // Removes the notifications whose time has come, as if dismissed from the tray.
    public static void ClearNotifications()
    {
        List<int> shown = new List<int>();
        foreach (KeyValuePair<int, Scheduled> item in notifications)
        {
            if (item.Value.due <= DateTime.Now)
            {
                shown.Add(item.Key);
            }
        }
        foreach (int id in shown)
        {
            notifications.Remove(id);
        }
        Debug.Log("LocalNotification: cleared " + shown.Count + " shown notification(s)");
    }
}
