/*
 * Keeps return reminders scheduled while the app is away: on pause or quit it clears all pending
 * notifications, then schedules the same message one day and three days out, 86400 seconds being a
 * day. On resume it clears them again. Clearing before scheduling keeps repeated pauses from
 * stacking duplicate reminders.
 */
using System;
using UnityEngine;
using Assets.SimpleAndroidNotifications;

public class PushNotification : MonoBehaviour
{

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CancelNoti();
            SendNoti("The zombie army is overwhelming.", "Come back and kill them all quickly.", 86400);
            SendNoti("The zombie army is overwhelming.", "Come back and kill them all quickly.", 86400 * 3);
        }
        else
        {
            CancelNoti();
        }
    }

    void OnApplicationQuit()
    {
        CancelNoti();
        SendNoti("The zombie army is overwhelming.", "Come back and kill them all quickly.", 86400);
        SendNoti("The zombie army is overwhelming.", "Come back and kill them all quickly.", 86400 * 3);
    }

    public void SendNoti(string title, string message, int seconds)
    {
        NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(seconds), title, message,
            new Color(0, 0.6f, 1), NotificationIcon.Coin, false);
    }

    private void CancelNoti()
    {
        NotificationManager.CancelAll();
    }

    private void CancelDisplay()
    {
        NotificationManager.CancelAllDisplayed();
    }
}
