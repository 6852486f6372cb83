using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BoostTests
{
  private static Boost boost(BoostType type)
  {
    return BoostManager.Instance.get_boost(type);
  }

  [Fact]
  public void an_activated_boost_runs_for_its_time_adds_up_and_is_saved()
  {
    GameRun.start();
    List<float> added = new List<float>();
    Boost.on_boost_activated_event += (b, type, time) => added.Add(time);

    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 2f);
    Host.run(1f);
    Assert.True(boost(BoostType.MagnetClaw).IsActive);
    boost(BoostType.MagnetClaw).activate(BoostActivationType.Shop, 2f);
    // After 1 s, 1 s is left; adding 2 makes 3.
    Assert.Equal(3f, boost(BoostType.MagnetClaw).TimeRemaining, 1);
    Host.run(3.1f);
    Assert.False(boost(BoostType.MagnetClaw).IsActive);
    Assert.Equal(0f, boost(BoostType.MagnetClaw).TimeRemaining);

    // Without a time the shop duration is added.
    boost(BoostType.FastRope).activate(BoostActivationType.Shop);
    // Both the manager call and the direct activate raise the event, so two entries of 2 come
    // first.
    Assert.Equal(new List<float> { 2f, 2f, boost(BoostType.FastRope).ActivationDurationIAP }, added);
    Host.run(1f);
    Host.quit();
    GameRun.start(1f, fresh: false);
    // The saved time resumes. One second before the quit and one after the restart leave the shop
    // duration less 2.
    Assert.Equal(boost(BoostType.FastRope).ActivationDurationIAP - 2f, boost(BoostType.FastRope).TimeRemaining, 0);
    Assert.False(boost(BoostType.MagnetClaw).IsActive);
  }

  [Fact]
  public void at_the_active_cap_an_active_boost_is_extended_instead()
  {
    GameRun.start();
    BoostManager manager = BoostManager.Instance;
    // Two boosts can be active at once.
    Assert.Equal(2, manager.MaxActiveBoosts);
    manager.try_activate_boost(BoostType.ResourceMultiplier, BoostActivationType.Shop, 10f);
    manager.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 10f);

    Boost extended = manager.try_activate_boost(BoostType.FastRope, BoostActivationType.Shop, 5f);

    Assert.NotEqual(BoostType.FastRope, extended.BoostType);
    Assert.False(boost(BoostType.FastRope).IsActive);
    // FastRope would be a third, so an active boost gets its 5 s instead: 10 + 5 = 15, and the
    // pair totals 25.
    Assert.Equal(15f, extended.TimeRemaining, 1);
    Assert.Equal(25f, manager.get_active_boosts().Sum(b => b.TimeRemaining), 1);
  }

  [Fact]
  public void each_expired_offer_lengthens_the_next_delay_in_steps_up_to_the_max()
  {
    GameRun.start(1.5f);
    BoostManager manager = BoostManager.Instance;
    // default 300, after the first poll of 1 s and the threshold of 10 + 1.
    Assert.Equal(288f, manager.TimeUntilOffer);

    BoostOffer offer = new BoostOffer();
    for (int i = 0; i < 7; i++) {
      offer.expire();
    }
    Host.run(0.1f);
    // 7 expires at 3 a step: 300 + 2 * 60.
    Assert.Equal(409f, manager.TimeUntilOffer);

    // The expired offer's duration is waited out and counted against the next delay.
    offer.Duration = 5f;
    for (int i = 0; i < 30; i++) {
      offer.expire();
    }
    Host.run(4.9f);
    Assert.Equal(409f, manager.TimeUntilOffer);
    Host.run(0.2f);
    Assert.Equal(900f - 5f - 11f, manager.TimeUntilOffer);
  }

  [Fact]
  public void a_boost_about_to_run_out_raises_its_offer_whose_popup_expires_it_when_time_runs_out()
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 20f);
    List<BoostOffer> expired = new List<BoostOffer>();
    BoostOffer.on_boost_offer_expired_event += expired.Add;

    // After the first poll and the threshold's 11 ticks the magnet has 10 s or less left.
    Host.run(14f);
    PopupBoostOffer popup = PopupManager.Instance.get<PopupBoostOffer>();
    Assert.True(popup.IsShowing);
    Assert.Empty(expired);

    Host.run(10f);
    Assert.False(popup.IsShowing);
    BoostOffer offer = Assert.Single(expired);
    Assert.Equal(BoostType.MagnetClaw, offer.BoostType);
    // The duration is the time the magnet had left when the offer came, which is at most the 10 s
    // threshold.
    Assert.InRange(offer.Duration, 1f, 10f);
  }

  [Fact]
  public void accepting_an_offer_buys_its_boost_and_starts_the_next_offer_timer()
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 20f);
    Host.run(14f);
    Host.send("UI/Popups/PopupBoostOffer", "on_purchase_click", null);
    Host.run(0.5f);
    Assert.False(PopupManager.Instance.get<PopupBoostOffer>().IsShowing);
    // The 10 starting gems go on the offer.
    Assert.Equal(0, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));
    // About 6 s remained on the magnet, and the purchase adds 300.
    Assert.InRange(boost(BoostType.MagnetClaw).TimeRemaining, 300f, 310f);
    // Not counted as expired: the default delay less the threshold's ticks.
    Assert.Equal(289f, BoostManager.Instance.TimeUntilOffer);
  }

  // In the arcade machine with the resource multiplier running for that time.
  private static void play_with_multiplier(float time)
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(3f);
    BoostManager.Instance.try_activate_boost(BoostType.ResourceMultiplier, BoostActivationType.Shop, time);
  }

  [Fact]
  public void the_resource_multiplier_doubles_capsule_currency_gains_and_marks_resource_capsules_while_active()
  {
    play_with_multiplier(2f);
    PlayerResourceManager wallet = PlayerResourceManager.Instance;
    int coins = wallet.get_amount(PlayerResourceType.CurrencyLimited);
    int xp = wallet.get_amount(PlayerResourceType.XP);
    // The first shared material's name shows whether a capsule is marked.
    Func<WorldObject, string> material = x => x.GetComponent<MeshRenderer>().sharedMaterials[0].name;
    List<WorldObject> capsules = WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.LootReference is LootCapsuleResource);
    Assert.NotEmpty(capsules);

    wallet.add_amount(PlayerResourceType.CurrencyLimited, 5, PlayerResourceSource.Bin);
    wallet.add_amount(PlayerResourceType.CurrencyLimited, -3, PlayerResourceSource.Grab);
    wallet.add_amount(PlayerResourceType.XP, 5, PlayerResourceSource.Bin);
    // The +5 from the bin is doubled to 10, while the -3 from the grab is not: +7 in all. XP is
    // not doubled.
    Assert.Equal(coins + 7, wallet.get_amount(PlayerResourceType.CurrencyLimited));
    Assert.Equal(xp + 5, wallet.get_amount(PlayerResourceType.XP));
    Assert.All(capsules, x => Assert.Equal("CapsuleResourceMultiplied", material(x)));
    Assert.All(WorldObjectFactory.Instance.SpawnedObjects.Except(capsules), x => Assert.Equal("CapsuleResource", material(x)));

    // Restored after the animation cycle in which the boost ran out.
    Host.run(3f);
    wallet.add_amount(PlayerResourceType.CurrencyLimited, 5, PlayerResourceSource.Bin);
    // 3 s outlasts the 2 s boost, so the bin's 5 is paid plain: 7 + 5 = 12.
    Assert.Equal(coins + 12, wallet.get_amount(PlayerResourceType.CurrencyLimited));
    Assert.All(capsules, x => Assert.Equal("CapsuleResource", material(x)));
  }

  [Fact]
  public void buying_a_boost_spends_its_price_and_activates_it_and_a_short_wallet_is_refused()
  {
    GameRun.start();
    List<ProductStandardBoost> bought = new List<ProductStandardBoost>();
    ProductStandardBoost.on_boost_purchased_event += bought.Add;
    PlayerResourceManager wallet = PlayerResourceManager.Instance;
    // The wallet starts with 10 gems, exactly the magnet's price.
    Assert.Equal(10, wallet.get_amount(PlayerResourceType.CurrencyPremium));

    Host.send("ProductManager/ProductBoostMagnetClaw", "finalize_purchase", null);
    Assert.Equal(0, wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(300f, boost(BoostType.MagnetClaw).TimeRemaining);
    Assert.Single(bought);

    // A second purchase with an empty wallet is refused and opens the resource info popup.
    Host.send("ProductManager/ProductBoostMagnetClaw", "finalize_purchase", null);
    Assert.Equal(0, wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(300f, boost(BoostType.MagnetClaw).TimeRemaining);
    Assert.Single(bought);
    Assert.Equal(1, bought[0].NumPurchases);
    Assert.True(PopupManager.Instance.get<PopupPlayerResourceInfo>().IsShowing);
  }

  private static void dismiss_popups()
  {
    for (PopupBase popup = PopupManager.Instance.get_top_popup(); popup != null; popup = PopupManager.Instance.get_top_popup()) {
      popup.dismiss();
      // The 0.5 s gives the next pending popup time to come up.
      Host.run(0.5f);
    }
  }

  private static bool tutorial_showing<T>() where T : TutorialBase
  {
    return GameObject.Find("UI/Tutorials").transform.Find(typeof(T).Name).gameObject.activeSelf;
  }

  [Fact]
  public void the_boost_tutorial_starts_after_the_level_2_popups_for_a_new_player_and_is_skipped_for_a_returning_one()
  {
    GameRun.start(2f);
    dismiss_popups();
    // 10 XP takes a new player to level 2.
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 10, PlayerResourceSource.Bin);
    PopupManager.Instance.show_pending_popups();
    Host.run(0.5f);
    Assert.Equal(2, Player.Instance.Level);
    Assert.IsType<PopupLevelUp>(PopupManager.Instance.get_top_popup());
    Assert.False(tutorial_showing<TutorialBoosts00>());
    dismiss_popups();
    Assert.True(tutorial_showing<TutorialBoosts00>());
    // Saving stays off while the tutorial runs; step 04 turns it back on.
    Assert.False(Main.IsSavingEnabled);
    // Step 01 gives the magnet's price in gems and step 02's purchase click spends it on the magnet.
    PlayerResourceManager wallet = PlayerResourceManager.Instance;
    int gems = wallet.get_amount(PlayerResourceType.CurrencyPremium);
    Host.send("UI/Tutorials/TutorialBoosts00", "on_click", null);
    Host.send("UI/Tutorials/TutorialBoosts01", "on_collect_click", null);
    Host.run(3f);
    Assert.Equal(gems + 10, wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Host.send("UI/Tutorials/TutorialBoosts02", "on_purchase_click", null);
    Assert.Equal(gems, wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.True(boost(BoostType.MagnetClaw).IsActive);
    Host.send("UI/Tutorials/TutorialBoosts03", "on_click", null);
    Host.send("UI/Tutorials/TutorialBoosts04", "on_click", null);
    Assert.True(Main.IsSavingEnabled);
    Assert.True(TutorialManager.Instance.has_completed_tutorial<TutorialBoosts04>());

    // A save from before the tutorial existed: past level 2 and no returning-user mark.
    GameRun.start(2f);
    // 40 XP puts this save past level 2.
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 40, PlayerResourceSource.Bin);
    Host.quit();
    string path = Path.Combine(GameRun.SavePath, "PrizeClaw2Save");
    var save = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
    save.Remove("TutorialBoosts::IsReturningUser");
    File.WriteAllText(path, JsonSerializer.Serialize(save));
    GameRun.start(2f, fresh: false);
    Assert.True(TutorialManager.Instance.has_completed_tutorial<TutorialBoosts00>());
    Assert.True(TutorialManager.Instance.has_completed_tutorial<TutorialBoosts04>());
    // A returning save has the first and last steps marked complete but not the ones between.
    Assert.False(TutorialManager.Instance.has_completed_tutorial<TutorialBoosts01>());
  }

  [Fact]
  public void while_the_multiplier_runs_a_capsule_reaching_the_bin_is_doubled_but_a_purchase_is_not()
  {
    play_with_multiplier(10f);
    PlayerResourceManager wallet = PlayerResourceManager.Instance;
    int coins = wallet.get_amount(PlayerResourceType.CurrencyLimited);
    Host.send("ProductManager/ProductCoinsOne", "finalize_purchase", null);
    // A purchase pays its 500 without doubling.
    Assert.Equal(coins + 500, wallet.get_amount(PlayerResourceType.CurrencyLimited));
    // A coin capsule in the machine, whatever the spawn drew.
    WorldObjectFactory.Instance.spawn(GameHelper.get_loot("CapsuleCoins"), SpawnSource.Tutorial, true);
    Host.trigger("WorldObjectFactory/CapsuleCoins", "AcquisitionBin");
    // The 10 on top of the purchase is the capsule's payout after doubling.
    Assert.Equal(coins + 510, wallet.get_amount(PlayerResourceType.CurrencyLimited));
  }

  [Fact]
  public void a_boost_whose_offer_is_locked_at_the_players_level_gets_none_and_the_loop_goes_on_to_an_unlocked_offer()
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    BoostManager manager = BoostManager.Instance;
    BindingFlags any = BindingFlags.Instance | BindingFlags.NonPublic;
    List<BoostOffer> offers = (List<BoostOffer>)typeof(BoostManager).GetField("m_offers", any).GetValue(manager);
    // Every offer but the multiplier's needs level 2, above the starting level.
    offers.FindAll(x => x.BoostType != BoostType.ResourceMultiplier).ForEach(x => typeof(BoostOffer).GetField("m_level_requirement", any).SetValue(x, 2));
    List<BoostOffer> raised = new List<BoostOffer>();
    BoostManager.on_boost_offer_available_event += raised.Add;

    // The magnet runs out with no magnet offer unlocked: nothing is offered.
    manager.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 20f);
    Host.run(24f);
    Assert.Empty(raised);

    // One boost active below the cap: of the inactive ones only the multiplier has an unlocked offer.
    manager.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 1000f);
    // The 1000 s magnet keeps one boost active. The 310 s run covers the 300 s default delay.
    Host.run(310f);
    Assert.Equal(BoostType.ResourceMultiplier, Assert.Single(raised).BoostType);
  }

  [Fact]
  public void buying_offers_without_asking_shows_the_popup_for_one_the_player_cannot_pay_and_offers_go_on()
  {
    GameRun.start();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    List<BoostOffer> raised = new List<BoostOffer>();
    BoostManager.on_boost_offer_available_event += raised.Add;
    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 20f);
    Host.run(14f);
    // Suppressing buys without asking, and the 10 gems are spent on it.
    Host.send("UI/Popups/PopupBoostOffer", "on_suppress_click", null);
    Assert.Equal(0, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));

    // The next offer, unpaid, is shown and expires; the one after it still comes.
    Host.run(700f);
    // The first offer, the unpaid one whose popup expired, and the one after it.
    Assert.Equal(3, raised.Count);
  }
}
