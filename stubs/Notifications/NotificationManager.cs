// Stand-in for Simple Android Notifications: scheduled reminders are kept and printed, never shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Coin, Star }

    public static class NotificationManager
    {
        static readonly List<(TimeSpan Delay, string Title, string Message)> scheduled = new List<(TimeSpan, string, string)>();
        static int lastId;

        // Not SDK: the pending reminders, for tests.
        public static IReadOnlyList<(TimeSpan Delay, string Title, string Message)> Scheduled => scheduled;

        /// <summary>
        /// The colour, icon and silent arguments are ignored.
        /// </summary>
        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell, bool silent = false)
        {
            scheduled.Add((delay, title, message));
            Console.Out.WriteLine("[notification] in " + delay.TotalSeconds + " s: " + title + " / " + message);
            return ++lastId;
        }

        public static void CancelAll()
        {
            scheduled.Clear();
            Console.Out.WriteLine("[notification] all cancelled");
        }
        /// <summary>
        /// This does nothing here, while the plugin removes notifications already shown.
        /// </summary>
        public static void CancelAllDisplayed() { }
    }
}
