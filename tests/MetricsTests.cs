/*
 * Checks how game events become metric records. Tests read Metrics.Tracked from a remembered start
 * index, and describe turns each event into text of the form name, primary/secondary type and
 * key=value pairs, leaving out Spawn events. new_process resets private static state of
 * GameMetrics and DeviceUtilities by reflection before a run. Console output is taken through
 * GameRun.capture, and one test also reads Metrics.LogFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MetricsTests
{
  /// <summary>
  /// Non-public static and instance members, used for every reflective lookup in this class.
  /// </summary>
  const BindingFlags ANY = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;

  // What a new process starts with: no advertiser id yet, metrics not initialised, nothing queued.
  static void new_process()
  {
    typeof(GameMetrics).GetField("s_metrics_initialized", ANY).SetValue(null, false);
    // A new empty queue replaces the old one, so nothing queued earlier carries into the run.
    typeof(GameMetrics).GetField("s_event_queue", ANY).SetValue(null, new Queue<MetricEventData>());
    typeof(DeviceUtilities).GetField("s_obtained", ANY).SetValue(null, false);
    typeof(DeviceUtilities).GetField("s_lookup", ANY).SetValue(null, null);
  }

  static List<string> describe(IEnumerable<MetricEventData> events)
  {
    // An event named Earned, with primary type Resources, secondary type Coins and data
    // Source=LoginReward,Amount=50, becomes "Earned Resources/Coins Source=LoginReward,Amount=50".
    // A null AdditionalData leaves only the name and types.
    return events.Where(x => x.EventName != "Spawn").Select(x => x.EventName + " " + x.PrimaryType + "/" + x.SecondaryType +
      (x.AdditionalData == null ? "" : " " + string.Join(",", x.AdditionalData.Select(p => p.Key + "=" + p.Value)))).ToList();
  }

  static List<string> tracked_since(int start)
  {
    // Describes only the events tracked after index start, in their order.
    return describe(Metrics.Tracked.Skip(start));
  }

  [Fact]
  public void events_wait_for_the_advertiser_id_then_reach_the_back_end_in_order_and_a_grab_follows()
  {
    new_process();
    int start = Metrics.Tracked.Count;
    GameRun.start(0.5f);
    // After half a second nothing has reached Metrics, although the login reward event already
    // sits in the queue.
    Assert.Equal(start, Metrics.Tracked.Count);
    List<MetricEventData> queued = ((Queue<MetricEventData>)typeof(GameMetrics).GetField("s_event_queue", ANY).GetValue(null)).ToList();
    Assert.Contains("Earned Resources/Coins Source=LoginReward,Amount=50", describe(queued));
    Host.run(1f);
    Assert.Equal(DeviceUtilities.AdvertiserId, Metrics.AdvertiserId);
    // One more second: the advertiser id has reached Metrics, and the queued events arrive in the
    // same order as queued.
    Assert.Equal(queued, Metrics.Tracked.Skip(start));

    start = Metrics.Tracked.Count;
    string prize = null;
    string log = GameRun.capture(() => {
      Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
      Host.run(1f);
      prize = WorldObjectFactory.Instance.SpawnedObjects.Find(x => x.LootReference is LootPrize).name;
      // The grip detector is triggered with the prize before the grab is pressed, and ten seconds
      // run before the records are compared.
      Host.trigger("Claw/GripDetector", "WorldObjectFactory/" + prize);
      Host.send("JoystickManager", "on_grab_click", null);
      Host.run(10f);
    });
    // Expected order: entering the machine, activating the grab, spending one coin, then the
    // collection, with the prize's object name as ID and a single grab.
    Assert.Equal(new[] { "EnterMachine UI/Navigation Machine=MachineArcade,Progress=0", "ActivateGrab Grabbing/ Time=24",
      "Spent Resources/Coins Source=GrabPress,Amount=1", "Collect Items/ Type=ClawCollection,ID=" + prize + ",Grabs=1" }, tracked_since(start));
    Assert.Contains("GameMetics: New Event - UI/Navigation/EnterMachine [  {Machine: MachineArcade}  {Progress: 0}  ]", log);
    // The same collection appears in the metrics log file, in a different format from the console
    // line.
    Assert.Contains("METRIC Collect Items - - - {Type=ClawCollection,ID=" + prize + ",Grabs=1}", File.ReadAllText(Metrics.LogFile));
  }

  [Fact]
  public void each_game_event_reaches_its_listener()
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    int start = Metrics.Tracked.Count;
    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 20f);
    Host.run(14f);
    PopupManager.Instance.get<PopupBoostOffer>().on_purchase_click();
    IAPManager.Instance.complete_purchase_for_test(GameObject.Find("ProductManager/ProductIAPGemsOne").GetComponent<ProductIAPCurrencyPremium>().Offer);
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 10, PlayerResourceSource.Bin);
    MissionManager.Instance.Slots[0].Mission.Objective.skip();
    TutorialBase tutorial = new GameObject("Tutorial").AddComponent<TutorialScreenMachine00>();
    tutorial.show();
    tutorial.on_click();
    PopupManager.Instance.get<PopupSaleCurrencyPremium>().show();
    Host.send("HUDBottom", "on_button_free_currency_premium_click", null);
    Host.run(5f);
    TapjoyPlugin.credit_points(20);
    Host.send("HUDBottom", "on_button_free_currency_limited_click", null);
    Host.run(5f);
    // The payout's offer popup would wait for the next test, which a new process does not carry over.
    PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options();

    // Keeps each description up to its first slash, which is the event name and primary type, such
    // as "LevelUp Progression".
    List<string> names = tracked_since(start).ConvertAll(x => x.Substring(0, x.IndexOf('/')));
    foreach (string name in new[] { "LevelUp Progression", "BoostActivated Items", "BoostOfferImpression UI", "TapBoostOffer UI", "PurchaseBoostOffer UI", "PurchaseBoost Shop", "PurchaseGems Shop",
      "Skipped Progression", "Missions Funnels", "EnterMachine Funnels", "SalePopUp UI", "FreeGemsVideoCompleted FreeOffers", "OfferWallOfferCompleted FreeOffers" }) {
      Assert.Contains(name, names);
    }
  }

  [Fact]
  public void resource_changes_report_direction_and_size_for_known_sources_and_a_grab_leaving_too_little_reports_depleted()
  {
    GameRun.start(1f);
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(1f);
    PlayerResourceManager wallet = PlayerResourceManager.Instance;
    int start = Metrics.Tracked.Count;
    // A zero change with source Bin still reports as earned Tickets from ItemCollection, with
    // amount 0.
    wallet.add_amount(PlayerResourceType.CurrencyPrimary, 0, PlayerResourceSource.Bin);
    wallet.add_amount(PlayerResourceType.PrizeWheelSpin, 2, PlayerResourceSource.AdVideoNonGamification);
    GameHelper.LastWebRedirectSource = WebRedirectSource.CapsuleMysteryReward;
    // With the redirect source set to the mystery capsule, gems from MysteryReward report as
    // MysteryRewardVideo and add a VideoCompleted record.
    wallet.add_amount(PlayerResourceType.CurrencyPremium, 3, PlayerResourceSource.MysteryReward);
    // Sets the coin balance to exactly 1: the delta is 1 minus the current amount, so it is -19
    // from 20.
    wallet.add_amount(PlayerResourceType.CurrencyLimited, 1 - wallet.get_amount(PlayerResourceType.CurrencyLimited), PlayerResourceSource.Grab);
    Assert.Equal(new[] { "Earned Resources/Tickets Source=ItemCollection,Amount=0", "Earned Resources/Gems Source=MysteryRewardVideo,Amount=3",
      "VideoCompleted FreeOffers/MysteryBox Reward=Gems,Amount=3", "ActivateGrab Grabbing/ Time=19" }, tracked_since(start).Take(4));
    start = Metrics.Tracked.Count;
    // Spending that last coin leaves zero, and the first record is Depleted, naming the machine.
    wallet.add_amount(PlayerResourceType.CurrencyLimited, -1, PlayerResourceSource.Grab);
    Assert.StartsWith("Depleted Resources/Coins Machine=MachineArcade", tracked_since(start)[0]);
  }

  [Fact]
  public void significant_boost_save_keys_pad_the_boost_and_name_the_resource()
  {
    GameRun.start(0.1f);
    // Invokes a private GameMetrics instance method by name with a single argument.
    Func<string, object, object> key = (name, arg) => typeof(GameMetrics).GetMethod(name, ANY).Invoke(GameMetrics.Instance, new[] { arg });
    // MagnetClaw gives the zero-padded index 01. The resource key adds the resource type's numeric
    // value, which is 3 for XP.
    Assert.Equal("Metrics::Boost[01]::SignificantEvents", key("get_significant_boost_event_save_key", BoostType.MagnetClaw));
    Assert.Equal("Metrics::Boost[00]::SignificantEvents::PlayerResourceType3", key("get_significant_resource_multiplier_boost_event_save_key", PlayerResourceType.XP));
  }
}
