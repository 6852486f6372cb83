/*
 * Checks local notifications across pauses. start turns saving off and begins a run.
 * Host.pause(true) schedules notifications into NotificationsManager.Scheduled with fire times,
 * and Host.pause(false) delivers those already due, which the tests read from captured output and
 * the premium balance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NotificationTests
{
  private static List<(Notification notification, DateTime fire_time)> Scheduled { get { return NotificationsManager.Instance.Scheduled; } }

  private static int amount(PlayerResourceType type) {
    return PlayerResourceManager.Instance.get_amount(type);
  }

  private static void start() {
    Main.IsSavingEnabled = false;
    GameRun.start(2f);
  }

  private static void spend_coins() {
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyLimited, -amount(PlayerResourceType.CurrencyLimited), PlayerResourceSource.Grab);
  }

  [Fact]
  public void a_pause_schedules_the_coins_refill_and_a_resume_after_it_delivers_the_reward()
  {
    start();
    spend_coins();
    TimeSpan refill = PlayerResourceCurrencyLimited.Instance.TimeRemaining;
    Host.pause(true);
    var coins = Scheduled.Find(x => x.notification.Name == "Notification00");
    // The coins notification fires at now plus the refill time left, with -2 to +1 seconds allowed
    // for the run time that has passed.
    Assert.InRange((coins.fire_time.ToUniversalTime() - DateTime.UtcNow - refill).TotalSeconds, -2, 1);
    var login = Scheduled.Find(x => x.notification.Name == "Notification01");
    // The login notification fires one day after the last check-in.
    Assert.Equal(LoginRewardManager.Instance.LastCheckInDate.AddDays(1).ToUniversalTime(), login.fire_time.ToUniversalTime());

    int premium = amount(PlayerResourceType.CurrencyPremium);
    // Runs one second past the refill time before resuming.
    Host.run((float)refill.TotalSeconds + 1f);
    string log = GameRun.capture(() => Host.pause(false));
    Assert.Contains("NOTIFICATION delivered Notification00", log);
    Assert.Equal(premium + 1, amount(PlayerResourceType.CurrencyPremium));
    Assert.Contains("METRIC Local Notifications", log);
  }

  [Fact]
  public void a_resume_past_the_daily_check_in_delivers_the_login_notification_and_reports_it()
  {
    // The network clock a day behind: the device's clock is already past the next check-in.
    NetworkTime.Offset = TimeSpan.FromDays(-1);
    try {
      start();
      Host.pause(true);
      string log = GameRun.capture(() => Host.pause(false));
      Assert.Contains("NOTIFICATION delivered Notification01", log);
      Assert.Contains("METRIC Local Notifications - - - {Name=CollectLoginReward,Reward=Null,Amount=1}", log);
    } finally {
      // Restores the offset even on failure, so later tests see the normal clock.
      NetworkTime.Offset = TimeSpan.Zero;
    }
  }

  [Fact]
  public void only_schedulable_notifications_are_scheduled_and_none_while_notifications_are_off()
  {
    start();
    Host.pause(true);
    // Coins are still unspent here, so no refill notification is scheduled.
    Assert.DoesNotContain(Scheduled, x => x.notification.Name == "Notification00");
    Host.pause(false);

    spend_coins();
    Main.NotificationsOn = false;
    Host.pause(true);
    Assert.Empty(Scheduled);
    Host.pause(false);

    // A resume before the fire time cancels it without delivering.
    Main.NotificationsOn = true;
    int premium = amount(PlayerResourceType.CurrencyPremium);
    Host.pause(true);
    // Coins are spent and notifications are on again, so the refill is scheduled.
    Assert.Contains(Scheduled, x => x.notification.Name == "Notification00");
    string log = GameRun.capture(() => Host.pause(false));
    Assert.DoesNotContain("NOTIFICATION delivered", log);
    Assert.Equal(premium, amount(PlayerResourceType.CurrencyPremium));
  }
}
