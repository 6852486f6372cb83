using System;
using System.Collections;

// The game's notifications are the GameNotificationBase components under the manager's object.
public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager> {
  public static event Action<GameNotificationBase> on_game_notification_processed_event;

  // With refresh_fire_time the notification's FireTime is set to the time it computes now.
  public GameNotificationBase get_notification(NotificationType type, bool refresh_fire_time) {
    GameNotificationBase notification = Array.Find(GetComponentsInChildren<GameNotificationBase>(true), x => x.NotificationType == type);
    if (notification != null && refresh_fire_time) {
      notification.FireTime = notification.OriginalFireTime;
    }
    return notification;
  }

  // A delivered notification grants its reward, if it has one.
  public void process_notification(NotificationType type, Hashtable custom_data) {
    GameNotificationBase notification = get_notification(type, false);
    if (notification == null) {
      return;
    }
    if (notification.Reward != null && notification.Reward.ChangeAmount > 0) {
      PlayerResourceManager.Instance.add_amount(notification.Reward, PlayerResourceSource.Notifications);
    }
    if (on_game_notification_processed_event != null) {
      on_game_notification_processed_event(notification);
    }
  }
}
