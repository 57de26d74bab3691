// Stand-in for Simple Android Notifications (Assets.SimpleAndroidNotifications): the device's scheduled notifications, kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Tower }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Message;
        public string LargeIcon;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public bool Multiline;
        public string CallbackData;
    }

    public class NotificationCallback
    {
        public string Data;
    }

    public static class NotificationManager
    {
        static NotificationCallback openedFrom;

        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

        // Host-only: the notification the app was opened from (null: opened from the launcher).
        public static void SetOpenedFrom(NotificationCallback callback) => openedFrom = callback;

        public static NotificationCallback GetNotificationCallback() => openedFrom;

        public static void SendCustom(NotificationParams notificationParams)
        {
            // Nothing reaches the device: the params are only kept in Scheduled and logged, where
            // the plugin would post an Android notification.
            Scheduled.Add(notificationParams);
            Debug.Log("Notification " + notificationParams.Id + " in " + notificationParams.Delay + ": " + notificationParams.Message);
        }

        public static void CancelAll()
        {
            Scheduled.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
