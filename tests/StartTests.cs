/*
 * Checks start-up and the save file: the first frame, restoring a session, when changes are
 * written, refusing to overwrite foreign saves, the daily date event and world pausing. The save
 * is a flat JSON object of string keys and values, which saved() reads back to see what has
 * reached disk. Tests share static singletons, the network offset and one save file, so the
 * assembly attribute runs them one at a time. The start helper turns saving off before each run
 * because Main.IsSavingEnabled is static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
  /// <summary>
  /// An empty component used only as a distinct pause requester.
  /// </summary>
  private class Requester : MonoBehaviour {
  }

  private static string SaveFile { get { return Path.Combine(GameRun.SavePath, "PrizeClaw2Save"); } }

  private static Dictionary<string, string> saved() {
    return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(SaveFile));
  }

  // A new process starts with saving off.
  private static string start(float seconds, bool fresh = true) {
    Main.IsSavingEnabled = false;
    return GameRun.start(seconds, fresh);
  }

  [Fact]
  public void scene_loads_and_main_starts_on_the_first_frame()
  {
    string log = GameRun.start();
    Assert.NotNull(MonoBehaviourSingleton<Main>.Instance);
    Assert.Contains("--- Game Initialized ---", log);
    Assert.DoesNotContain("Exception", log);
  }

  [Fact]
  public void a_first_start_saves_and_a_second_start_restores_the_session()
  {
    string log = start(125f);
    Assert.Contains("--- Game Initialized ---", log);
    Assert.Equal("1", saved()["Main::Session"]);

    Main.DoubleClickGrab = true;
    Main.NotificationsOn = false;
    Host.pause(true);
    Assert.Equal("true", saved()["Main::DoubleTapGrab"]);
    Assert.Equal("false", saved()["Main::Notifications"]);
    Host.pause(false);
    Host.run(10f);
    Host.quit();
    DateTime logout = DateTime.Parse(saved()["Main::LogOffTime"], null, System.Globalization.DateTimeStyles.RoundtripKind);
    // 125 seconds of start plus 10 of play give about 135 seconds.
    Assert.InRange(float.Parse(saved()["Main::PlayTimeSeconds"], System.Globalization.CultureInfo.InvariantCulture), 134.9f, 135f);

    NetworkTime.Offset = TimeSpan.FromHours(1);
    try {
      start(2f, fresh: false);
      Assert.Equal(2, Main.Session);
      Assert.True(Main.DoubleClickGrab);
      Assert.False(Main.NotificationsOn);
      // The restarted run adds its two seconds to the saved 135.
      Assert.InRange(Main.PlayTimeSeconds, 136f, 137f);
      // The expected gap is the shifted clock now minus the saved log-off time, with ten seconds
      // allowed for the restart.
      TimeSpan expected = DateTime.UtcNow + NetworkTime.Offset - logout;
      Assert.InRange(Main.TimeSinceLastLogin.TotalSeconds, expected.TotalSeconds - 10, expected.TotalSeconds + 1);
    } finally {
      NetworkTime.Offset = TimeSpan.Zero;
    }
  }

  [Fact]
  public void a_gain_saves_at_once_a_loss_within_30_seconds_and_a_sooner_save_is_never_delayed()
  {
    start(1f);
    PlayerResourceManager resources = PlayerResourceManager.Instance;
    int premium = resources.get_amount(PlayerResourceType.CurrencyPremium);
    resources.add_amount(PlayerResourceType.CurrencyPremium, 1, PlayerResourceSource.IAP);
    Assert.Equal((premium + 1).ToString(), saved()["PlayerResource::CurrencyPremium"]);
    resources.add_amount(PlayerResourceType.CurrencyPremium, -1, PlayerResourceSource.ShopCurrencyPremium);
    Host.run(28f);
    Assert.Equal((premium + 1).ToString(), saved()["PlayerResource::CurrencyPremium"]);
    // 28 seconds is too soon, and 32 is past the 30-second limit for saving a loss.
    Host.run(4f);
    Assert.Equal(premium.ToString(), saved()["PlayerResource::CurrencyPremium"]);

    // The save restarted the 120 s interval: a grab's spend does not bring it forward, and with 20 s left a
    // change keeps it at 20 s.
    string coins = saved()["PlayerResource::CurrencyLimited"];
    resources.add_amount(PlayerResourceType.CurrencyLimited, -1, PlayerResourceSource.Grab);
    Host.run(98f);
    Assert.Equal(coins, saved()["PlayerResource::CurrencyLimited"]);
    Main.DoubleClickGrab = true;
    // 98 + 18 = 116 seconds since the save is short of 120, and 98 + 22 = 120 reaches it, so the
    // setting change waits for the existing deadline.
    Host.run(18f);
    Assert.Equal("false", saved()["Main::DoubleTapGrab"]);
    Host.run(4f);
    Assert.Equal("true", saved()["Main::DoubleTapGrab"]);
  }

  [Fact]
  public void a_save_from_a_newer_version_or_an_unreadable_one_is_never_saved_over()
  {
    foreach (string content in new[] { "{\"Main::Version\":\"99\",\"Main::Session\":\"7\"}", "not a save" }) {
      start(0f);
      File.WriteAllText(SaveFile, content);
      // Restarts onto the foreign or unreadable file; pausing and quitting, which save in the
      // other tests, follow.
      start(3f, fresh: false);
      Host.pause(true);
      Host.quit();
      Assert.False(Main.IsSavingEnabled);
      Assert.Equal(content, File.ReadAllText(SaveFile));
    }
  }

  [Fact]
  public void the_first_login_of_a_check_in_day_raises_the_new_day_once()
  {
    int new_days = 0;
    try {
      // A fresh start and a start one day later each raise the event once; a restart on the same
      // day raises none.
      foreach (var (fresh, days_later, expected) in new[] { (true, 0, 1), (false, 0, 0), (false, 1, 1) }) {
        NetworkTime.Offset = TimeSpan.FromDays(days_later);
        start(0f, fresh);
        // Reset after start so that only events during the two-second run count.
        new_days = 0;
        Main.on_date_changed_event += () => ++new_days;
        Host.run(2f);
        Host.quit();
        Assert.Equal(expected, new_days);
      }
    } finally {
      NetworkTime.Offset = TimeSpan.Zero;
    }
  }

  [Fact]
  public void the_world_pauses_with_its_first_requester_and_unpauses_with_its_last()
  {
    start(0f);
    int pauses = 0, unpauses = 0;
    Main.on_world_pause_event += () => ++pauses;
    Main.on_world_unpause_event += () => ++unpauses;
    MonoBehaviour a = new GameObject("a").AddComponent<Requester>();
    MonoBehaviour b = new GameObject("b").AddComponent<Requester>();

    Main.pause_world(a);
    Main.pause_world(b);
    // a asks twice and releases twice while b still holds the world, so only the first pause fires
    // and no unpause does.
    Main.pause_world(a);
    Main.unpause_world(a);
    Main.unpause_world(a);
    Assert.Equal((1, 0), (pauses, unpauses));
    Assert.True(Main.IsWorldPaused);
    Main.unpause_world(b);
    Assert.Equal((1, 1), (pauses, unpauses));

    // A requester that goes away without unpausing does not hold the world.
    Main.pause_world(a);
    // Deactivating a releases its hold, which gives a second pause and unpause pair.
    a.gameObject.SetActive(false);
    Assert.False(Main.IsWorldPaused);
    Assert.Equal((2, 2), (pauses, unpauses));
  }
}
