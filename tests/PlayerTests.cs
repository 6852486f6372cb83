/*
 * Drives a game run through the player's resources and checks coins, gems, XP and check-in
 * rewards, including what survives a restart. Each test starts a run with GameRun.start, acts
 * through Host messages or the resource manager directly, and then inspects amounts, events and
 * the top popup. The restart helper quits and starts again without a fresh save, so saved values
 * reload. It also sets NetworkTime.Offset, which stays in effect for later runs, so the
 * time-shifting tests reset it to zero in finally blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests
{
  private static PlayerResourceManager Wallet {
    get { return PlayerResourceManager.Instance; }
  }

  private static int coins() {
    return Wallet.get_amount(PlayerResourceType.CurrencyLimited);
  }

  /// <summary>
  /// True if the popup's static Pending flag is set or the popup is already on top, so the check
  /// holds whether or not the manager has shown it yet.
  /// </summary>
  private static bool queued<T>(bool pending) where T : PopupBase {
    return pending || PopupManager.Instance.get_top_popup() is T;
  }

  /// <summary>
  /// Each offset is an absolute shift from the real clock, not added to the previous one; fresh:
  /// false reloads the save of the run just quit.
  /// </summary>
  private static void restart(TimeSpan offset) {
    Host.quit();
    NetworkTime.Offset = offset;
    GameRun.start(1, fresh: false);
  }

  [Fact]
  public void the_wallet_spends_refuses_overflows_levels_up_and_survives_a_restart()
  {
    GameRun.start(1);
    // Starting amounts, and the first check-in day's 50 coins.
    Assert.Equal(ABVariables.CURRENCY_PREMIUM_STARTING_AMOUNT.Value, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(150, coins());
    Assert.Equal(1, Player.Instance.Level);

    // A grab on the Arcade machine costs 1 coin.
    Host.send("ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(1);
    Host.send("JoystickManager", "on_grab_click", null);
    Assert.Equal(149, coins());
    Assert.Equal(1, Statistics.NumGrabAttempts);
    Host.run(10);

    List<int> failed = new List<int>();
    PlayerResourceManager.on_resource_remove_failed_event += (type, delta) => failed.Add(delta);
    // Removing 150 from 149 is refused outright: the coins and the attempt count stay the same,
    // the delta is reported as given, and a resource info popup opens.
    Wallet.add_amount(PlayerResourceType.CurrencyLimited, -150, PlayerResourceSource.Grab);
    Assert.Equal(149, coins());
    Assert.Equal(1, Statistics.NumGrabAttempts);
    Assert.Equal(new[] { -150 }, failed);
    Assert.IsType<PopupPlayerResourceInfo>(PopupManager.Instance.get_top_popup());
    PopupManager.Instance.dismiss_all();
    Host.run(1);

    List<int> overflow = new List<int>();
    PlayerResource.on_resource_overflow_event += (type, amount, delta, source) => overflow.Add(delta);
    // The 10 starting gems plus 10000 make 10010; the cap of 9999 makes the overflow event's delta
    // 11.
    Wallet.add_amount(PlayerResourceType.CurrencyPremium, 10000, PlayerResourceSource.IAP);
    Assert.Equal(9999, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(new[] { 11 }, overflow);
    PopupManager.Instance.dismiss_all();
    Host.run(1);

    // 10 XP completes level 1 and 25 more level 2: two level-ups, each granting the level-2 entry.
    List<int> levels = new List<int>();
    Player.on_level_increased_event += levels.Add;
    Wallet.add_amount(PlayerResourceType.XP, 40, PlayerResourceSource.Bin);
    Assert.Equal(new[] { 2, 3 }, levels);
    Assert.Equal(3, Player.Instance.Level);
    // 149 plus two grants gives 249, so each grant is 50 coins.
    Assert.Equal(249, coins());
    Assert.True(queued<PopupLevelUp>(PopupLevelUp.Pending));

    restart(TimeSpan.Zero);
    Assert.Equal(249, coins());
    Assert.Equal(9999, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(3, Player.Instance.Level);
    Assert.Equal(1, Statistics.NumGrabAttempts);
    Assert.Equal(40, Statistics.get_num_acquired(PlayerResourceType.XP));
  }

  [Fact]
  public void coins_below_the_refill_maximum_can_be_collected_after_the_refill_time()
  {
    try {
      GameRun.start(1);
      PlayerResourceCurrencyLimited limited = PlayerResourceCurrencyLimited.Instance;
      Assert.True(limited.CanCollect);

      Wallet.add_amount(PlayerResourceType.CurrencyLimited, -130, PlayerResourceSource.Grab);
      Assert.False(limited.CanCollect);
      // 150 less 130 leaves 20, below the refill maximum, so a refill timer of roughly 300 seconds
      // starts.
      Assert.InRange(limited.TimeRemaining.TotalSeconds, 299, 300);

      // The refill date is saved: a restart does not make it due, and collecting early does nothing.
      restart(TimeSpan.Zero);
      limited = PlayerResourceCurrencyLimited.Instance;
      Assert.False(limited.CanCollect);
      // The wider range allows for the time spent quitting and restarting.
      Assert.InRange(limited.TimeRemaining.TotalSeconds, 290, 301);
      limited.collect();
      Assert.Equal(20, coins());

      // Back after the refill time: collecting tops the coins up to 100 (unless a new day's reward already did).
      restart(TimeSpan.FromSeconds(301));
      limited = PlayerResourceCurrencyLimited.Instance;
      Assert.True(limited.CanCollect);
      int before = coins();
      limited.collect();
      Assert.Equal(Math.Max(100, before), coins());
      Assert.Equal(TimeSpan.Zero, limited.TimeRemaining);
    } finally {
      NetworkTime.Offset = TimeSpan.Zero;
    }
  }

  [Fact]
  public void each_consecutive_check_in_day_grants_the_next_slot_and_a_missed_day_starts_over()
  {
    try {
      GameRun.start(1);
      Assert.Equal(150, coins());
      Assert.False(LoginRewardManager.Instance.IsWaitingForFirstLoginReward);

      restart(TimeSpan.FromDays(1));
      Assert.Equal(250, coins());
      Assert.True(queued<PopupLoginReward>(PopupLoginReward.Pending));

      // The same day again grants nothing.
      restart(TimeSpan.FromDays(1));
      Assert.Equal(250, coins());

      restart(TimeSpan.FromDays(2));
      Assert.Equal(ABVariables.CURRENCY_PREMIUM_STARTING_AMOUNT.Value + 2, Wallet.get_amount(PlayerResourceType.CurrencyPremium));

      // Because offsets are absolute, going from day two to day four skips day three: the streak
      // restarts, and slot one's 50 coins take 250 to 300.
      restart(TimeSpan.FromDays(4));
      Assert.Equal(300, coins());
      Assert.Equal(GameHelper.convert_to_check_in_date(Main.LastConfirmedDate), LoginRewardManager.Instance.LastCheckInDate);
    } finally {
      NetworkTime.Offset = TimeSpan.Zero;
    }
  }
}
