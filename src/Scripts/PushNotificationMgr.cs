/*
 * Schedules local push notifications while the app is paused or quitting, and cancels them when it
 * resumes or starts. Each configured item gets localized title and body text and a delay in
 * seconds chosen by its type. That delay is either a fixed inactivity span or the time left on the
 * mission, daily reward or hourly reward timer. Items whose delay stays negative are skipped with
 * a warning.
 */
using UnityEngine;
using GartaNix;
using System;

public class PushNotificationMgr : MonoBehaviour
{
    //==============================
    // Members
    //==============================

    [SerializeField]
    private LocalPushNotificationData localPushNotificationData;

    //==============================
    // MonoBehavior Implementation
    //==============================
    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            RegisterLocalPushNotifications();
        }
        else
        {
            UnregisterLocalPushNotifications();
        }
    }

    void Awake()
    {
        // Clears notifications left from a previous session once the app is running again.
        UnregisterLocalPushNotifications();
    }

    void OnApplicationQuit()
    {
        RegisterLocalPushNotifications();
    }

    //==============================
    // Implementation
    //==============================
    public void RegisterLocalPushNotifications()
    {
        if (localPushNotificationData == null)
        {
            return;
        }

        // Cancelling first keeps repeated registrations from stacking duplicate notifications.
        UnregisterLocalPushNotifications();

        int length = localPushNotificationData.items.Length;
        for (int i = 0; i < length; i++)
        {
            LocalPushNotificationItem item = localPushNotificationData.items[i];
            DateTime now = DateTime.Now;

            string title = Localization.Instance.GetString(item.TitleTextID);
            string body = Localization.Instance.GetString(item.BodyTextID);

            // -1 marks an item with no usable delay, and the timer cases keep it unless their
            // remaining time is positive.
            double deltaTime = -1;
            switch (item.Type)
            {
                case LocalPushNotificationType.INACTIVE_1DAY:
                    // 86400 seconds is one day, and the next two cases use three and seven days.
                    deltaTime = 86400;
                    break;
                case LocalPushNotificationType.INACTIVE_3DAY:
                    deltaTime = 259200;
                    break;
                case LocalPushNotificationType.INACTIVE_7DAY:
                    deltaTime = 604800;
                    break;
                case LocalPushNotificationType.MISSION:
                    {
                        double t = MissionMgr.Instance.RemainTimeOut.TotalSeconds;
                        if (t > 0)
                            deltaTime = t;
                        break;
                    }
                case LocalPushNotificationType.DAILY_REWARD:
                        {
                            // The daily reward notice fires eight hours after that timer runs out.
                            double t = DailyRewardManager.Instance.TimeOut.Add(new TimeSpan(8, 00, 00)).TotalSeconds;
                            if (t > 0)
                                deltaTime = t;
                            break;
                        }
                case LocalPushNotificationType.HOURLY_REWARD:
                    {
                        double t = HourlyRewardManager.Instance.TimeOut.TotalSeconds;
                        if (t > 0)
                            deltaTime = t;
                        break;
                    }
            }

            // Unmatched types, and timer types whose time has already elapsed, land here and are
            // not scheduled.
            if (deltaTime < 0)
            {
                Debug.LogWarning("Missing Implement logic for PN: " + item.Type);
                continue;
            }

            Debug.Log("Register PN: " + deltaTime + " content: " + body);
            // The uint cast truncates the delay to whole seconds.
            LoopWrapper.Instance.SendLocalPN(title, body, LoopWrapper.PushNotificationType.E_Type.LAUNCH, (uint)deltaTime);
        }
    }

    public void UnregisterLocalPushNotifications()
    {
        LoopWrapper.Instance.CancelAllLocalNotifications();
    }
}
