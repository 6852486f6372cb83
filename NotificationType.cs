/// <summary>
/// Kinds of game notification, looked up by GameNotificationManager.get_notification.
/// </summary>
public enum NotificationType {
  CollectCurrencyLimited,
  CollectLoginReward
}
