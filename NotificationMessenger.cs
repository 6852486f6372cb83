/*
 * Notification that takes all its display data and scheduling from the game notification of its
 * configured type. Processing is handed to GameNotificationManager.
 */
using System;
using System.Collections;
using UnityEngine;

public class NotificationMessenger : Notification
{
    [SerializeField]
    private NotificationType m_notification_type;

    /// <summary>
    /// The type's integer value is zero-padded to two digits, so a value of 3 gives
    /// "Notification03".
    /// </summary>
    public override string Name { get { return "Notification" + ((int) m_notification_type).ToString("00"); } }
    public override DateTime FireTime { get { return GameNotification.FireTime; } }
    public override string AlertActionText { get { return GameNotification.AlertActionText; } }
    public override string AlertBodyText { get { return GameNotification.AlertBodyText; } }
    public override string AlertTitleText { get { return GameNotification.AlertTitleText; } }
    public override string TickerText { get { return GameNotification.TickerText; } }
    public override Hashtable CustomData { get { return null; } }
    public override bool Schedulable { get { return GameNotification.Schedulable; } }

    public override void process_notification(Hashtable custom_data)
    {
        MonoBehaviourSingleton<GameNotificationManager>.Instance.process_notification(m_notification_type, custom_data);
    }

    private GameNotificationBase GameNotification
    {
        // This is fetched from the manager on every property read, so each value reflects the
        // manager's current state.
        get { return MonoBehaviourSingleton<GameNotificationManager>.Instance.get_notification(m_notification_type, true); }
    }
}
