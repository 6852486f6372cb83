/*
 * Checks how a prize-wheel spin is paid for and how prizes are sold in a fresh run. Spin results,
 * acquisitions and refused removals are gathered through static events. The sold counts and a
 * restart show what a sale does to a prize's saved count.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PrizeWheelTests
{
  [Fact]
  public void a_spin_takes_a_free_spin_then_the_gem_price_and_is_refused_with_neither()
  {
    GameRun.start();
    Host.send("ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(1f);
    List<string> spins = new List<string>(), acquired = new List<string>();
    List<PlayerResourceType> refused = new List<PlayerResourceType>();
    ScreenPrizeWheel.on_prize_wheel_spin_event += (loot, free) => spins.Add(loot.UniqueID + " " + free);
    LootBase.on_loot_acquired_event += x => acquired.Add(x.loot.UniqueID + " " + (x.acquisition_type == AcquisitionType.PrizeWheel));
    PlayerResourceManager.on_resource_remove_failed_event += (type, delta) => refused.Add(type);
    Assert.Equal(10, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPremium));

    string log = GameRun.capture(() => {
      for (int i = 0; i < 3; i++) {
        // Of the three clicks, the first uses a free spin, the second finds no free spin and pays
        // gems, and the third is refused both. So only two spins fire, and the refused list reads
        // spin, spin, gems.
        Host.send("UI/Screens/ScreenPrizeWheel", "on_spin_click", null);
      }
    });
    Assert.Equal(2, spins.Count);
    Assert.EndsWith(" True", spins[0]);
    Assert.EndsWith(" False", spins[1]);
    Assert.Equal(spins.ConvertAll(x => x.Split(' ')[0] + " True"), acquired);
    Assert.Contains("PrizeWheelSpin UI - - - {Type=Free,", log);
    Assert.Contains("PrizeWheelSpin UI - - - {Type=Paid,", log);
    Assert.Equal(2, Statistics.NumPrizeWheelSpinAttempts);
    Assert.Equal(new[] { PlayerResourceType.PrizeWheelSpin, PlayerResourceType.PrizeWheelSpin, PlayerResourceType.CurrencyPremium }, refused);
    // A refused payment leaves the resource info popup on top.
    Assert.IsType<PopupPlayerResourceInfo>(PopupManager.Instance.get_top_popup());
  }

  [Fact]
  public void selling_prizes_pays_their_tickets_and_more_than_held_is_refused()
  {
    GameRun.start();
    LootPrize prize = PrizeManager.Instance.get_prize("ArcadeMonkey01");
    List<int> sold = new List<int>();
    LootPrize.on_prizes_sold_event += (x, count) => sold.Add(count);
    for (int i = 0; i < 3; i++) {
      prize.acquire(AcquisitionType.ClawGrab);
    }

    Host.send("PrizeManager/ArcadeMonkey01", "sell", "2");
    // With one of three left, the second sale of two is refused, so sold holds one entry and the
    // primary currency equals exactly two sell values.
    Host.send("PrizeManager/ArcadeMonkey01", "sell", "2");
    Assert.Equal(new[] { 2 }, sold);
    Assert.Equal(2 * prize.SellValue.ChangeAmount, PlayerResourceManager.Instance.get_amount(PlayerResourceType.CurrencyPrimary));
    Host.quit();
    GameRun.start(1f, fresh: false);
    Assert.Equal(1, PrizeManager.Instance.get_prize("ArcadeMonkey01").PrizeCount);
  }
}
