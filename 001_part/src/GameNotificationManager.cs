using System;
using System.Collections;
using UnityEngine;

public class GameNotificationManager : MonoBehaviourSingleton<GameNotificationManager> {
  public static event Action<GameNotificationBase> on_game_notification_processed_event;

  public GameNotificationBase get_notification(NotificationType type, bool flag) { // GAP
    return null;
  }

  public void process_notification(NotificationType type, Hashtable custom_data) { // GAP
  }
}
