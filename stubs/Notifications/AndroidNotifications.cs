// Stand-in for the Area730 Android notifications plugin (Area730.Notifications).
// Scheduled notifications are kept by id in AndroidNotifications.Scheduled; cancel removes one.
using System;
using System.Collections.Generic;

namespace Area730.Notifications
{
    public class Notification
    {
        public int Id;
        public string Title;
        public string Body;
        public string Ticker;
        public int Defaults;
        public bool AlertOnlyOnce;
        public TimeSpan Delay;
        public bool AutoCancel;

        internal Notification Copy() { return (Notification)MemberwiseClone(); }
    }

    public class NotificationBuilder
    {
        private readonly Notification n = new Notification();

        public NotificationBuilder(int id, string title, string body)
        {
            n.Id = id;
            n.Title = title;
            n.Body = body;
        }

        public NotificationBuilder setTicker(string ticker) { n.Ticker = ticker; return this; }
        public NotificationBuilder setDefaults(int defaults) { n.Defaults = defaults; return this; }
        public NotificationBuilder setAlertOnlyOnce(bool alertOnlyOnce) { n.AlertOnlyOnce = alertOnlyOnce; return this; }
        public NotificationBuilder setDelay(TimeSpan delay) { n.Delay = delay; return this; }
        public NotificationBuilder setAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }

        public Notification build() { return n.Copy(); }
    }

    public static class AndroidNotifications
    {
        // Test hook: scheduled notifications by id.
        public static readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

        public static void scheduleNotification(Notification notification)
        {
            // Nothing reaches the device: the notification is only stored here, replacing any
            // earlier one with the same id, and its delay is only logged, whereas the plugin posts
            // a real notification once the delay has passed.
            Scheduled[notification.Id] = notification;
            UnityEngine.Debug.Log("AndroidNotifications: scheduled " + notification.Id + " in " + notification.Delay);
        }

        public static void cancelNotification(int id)
        {
            Scheduled.Remove(id);
        }

        internal static void Reset() { Scheduled.Clear(); }
    }
}
