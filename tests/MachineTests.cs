/*
 * Exercises machine play through the game host. Each test starts a run with GameRun.start, picks a
 * machine by sending the machine screen a click message, then drives loot, prize lines and
 * spawning, directly or through host triggers. It asserts on the shared singletons. Two tests stop
 * with Host.quit and start again with fresh set to false, which reloads the same save folder so
 * that state captured before can be compared with what was restored. Listeners are attached after
 * start, because start clears static delegate fields and would drop earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MachineTests
{
  /// <summary>
  /// Sends the machine name as text to the ScreenMachines object, then runs the host for one second
  /// before the caller asserts on the new machine.
  /// </summary>
  private static void choose_machine(MachineType type)
  {
    Host.send("ScreenMachines", "on_machine_click", type.ToString());
    Host.run(1f);
  }

  private static List<string> describe(List<WorldObject> objects)
  {
    // Reduces each object to its loot id, position and grab count, so lists taken before and after
    // a restart can be compared by value.
    return objects.ConvertAll(x => x.LootReference.UniqueID + " " + x.Position + " " + x.GrabsElapsed);
  }

  // A grab's spend is what counts it (Statistics).
  private static void grab(int count)
  {
    for (int i = 0; i < count; i++) {
      PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyLimited, -1, PlayerResourceSource.Grab);
    }
  }

  [Fact]
  public void the_bin_acquires_a_spawned_object_and_the_machine_is_restored_after_a_restart_and_replaced_on_a_switch()
  {
    GameRun.start(2f);
    choose_machine(MachineType.MachineArcade);
    WorldObjectFactory factory = WorldObjectFactory.Instance;
    Assert.Equal(MachineType.MachineArcade, MachineManager.CurrentMachineType);
    Assert.Equal(10, factory.SpawnedObjects.Count);

    List<LootEventData> acquired = new List<LootEventData>();
    List<WorldObject> collected = new List<WorldObject>();
    // Subscribed after GameRun.start, because start nulls every settable static delegate field and
    // would drop these handlers.
    LootBase.on_loot_acquired_event += x => acquired.Add(x);
    WorldObjectFactory.on_world_object_collected_event += x => collected.Add(x);
    WorldObject target = factory.SpawnedObjects.Find(x => x.LootReference is LootPrize);
    // Reaching the bin twice in one frame acquires it once.
    Host.trigger("WorldObjectFactory/" + target.name, "AcquisitionBin");
    Host.trigger("WorldObjectFactory/" + target.name, "AcquisitionBin");
    // A single step processes both triggers, and the assertions below expect exactly one
    // acquisition and one collection from them.
    Host.step();

    Assert.Single(acquired);
    Assert.Same(target.LootReference, acquired[0].loot);
    Assert.Equal(AcquisitionType.ClawGrab, acquired[0].acquisition_type);
    Assert.Equal(new[] { target }, collected);
    Assert.Equal(1, ((LootPrize)target.LootReference).PrizeCount);
    // Unity's overloaded == reports a destroyed object as null, so the collected object is gone
    // while the factory is back at ten.
    Assert.True(target == null);
    Assert.Equal(10, factory.SpawnedObjects.Count);

    List<string> before = describe(factory.SpawnedObjects);
    // Quitting and restarting in the same save folder (fresh: false) must bring back the same
    // loot, positions and grab counts, and the prize count of 1.
    Host.quit();
    GameRun.start(2f, fresh: false);
    choose_machine(MachineType.MachineArcade);
    Assert.Equal(before, describe(WorldObjectFactory.Instance.SpawnedObjects));
    Assert.Equal(1, PrizeManager.Instance.get_prize(acquired[0].loot.UniqueID).PrizeCount);

    // Switching to the jungle machine keeps ten spawned objects, and none of them is a prize from
    // another machine.
    choose_machine(MachineType.MachineJungle);
    Assert.Equal(MachineType.MachineJungle, MachineManager.CurrentMachineType);
    Assert.Equal(10, WorldObjectFactory.Instance.SpawnedObjects.Count);
    Assert.DoesNotContain(WorldObjectFactory.Instance.SpawnedObjects, x => x.LootReference is LootPrize && ((LootPrize)x.LootReference).MachineType != MachineType.MachineJungle);
  }

  [Fact]
  public void the_last_prize_of_a_line_completes_it_and_completing_every_current_line_completes_the_machine()
  {
    GameRun.start(2f);
    choose_machine(MachineType.MachineArcade);
    List<string> completed = new List<string>();
    int machine_completions = 0;
    // Each completion is recorded as display name and level, so the first line reaching level 1
    // reads "Monkeys 1".
    PrizeLine.on_prize_line_complete_event += (line, type) => completed.Add(line.DisplayName + " " + line.Level);
    PrizeLineManager.on_all_current_prize_lines_complete_event += () => machine_completions++;
    Func<MachineType, PrizeLineType, List<LootPrize>> prizes = (machine, line) => PrizeManager.Instance.get_prizes(machine, line, SortType.DisplayName);

    prizes(MachineType.MachineArcade, PrizeLineType.Line1).ForEach(x => x.acquire(AcquisitionType.ClawGrab));
    // Acquiring the third Line1 prize a second time adds no second completion, as the next
    // assertion shows.
    prizes(MachineType.MachineArcade, PrizeLineType.Line1)[2].acquire(AcquisitionType.ClawGrab);
    Assert.Equal(new[] { "Monkeys 1" }, completed);
    Assert.Equal(0, machine_completions);

    // A line of another machine counts for its own machine only.
    prizes(MachineType.MachineJungle, PrizeLineType.Line1).ForEach(x => x.acquire(AcquisitionType.MissionReward));
    Assert.Equal(0, machine_completions);

    prizes(MachineType.MachineArcade, PrizeLineType.Line2).ForEach(x => x.acquire(AcquisitionType.ClawGrab));
    Assert.Equal(new[] { "Monkeys 1", "Parrots 1", "Robots 1" }, completed);
    // Three line completions are on record by now, yet the machine event fires once, its popup is
    // pending and the arcade status reads 2 filled of 2.
    Assert.Equal(1, machine_completions);
    Assert.True(PopupMachineComplete.Pending);
    PrizeLineManager.Instance.get_prize_line_status(MachineType.MachineArcade, out int filled, out int total);
    Assert.Equal((2, 2), (filled, total));

    Host.quit();
    GameRun.start(2f, fresh: false);
    // After the restart the prize line levels reload as three at level 1 and one still at 0.
    Assert.Equal(new[] { 1, 1, 1, 0 }, PrizeLineManager.Instance.PrizeLines.Select(x => x.Level));
  }

  [Fact]
  public void prizes_gain_utility_as_they_become_scarce_and_the_mystery_capsule_comes_after_its_countdown()
  {
    GameRun.start(2f);
    choose_machine(MachineType.MachineArcade);
    SpawnLogic spawn_logic = UnityEngine.Object.FindObjectOfType<SpawnLogic>();
    // m_prizes is non-public, so the prize category is read by reflection, and its Utility
    // property through the category's runtime type.
    object prize_category = typeof(SpawnLogic).GetField("m_prizes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(spawn_logic);
    Func<float> prize_utility = () => (float)prize_category.GetType().GetProperty("Utility").GetValue(prize_category);
    WorldObjectFactory factory = WorldObjectFactory.Instance;
    // Empties the spawned list and spawns exactly the given loot ids, so each utility reading
    // below sees only that set.
    Action<string[]> fill = ids => {
      factory.SpawnedObjects.Clear();
      Array.ForEach(ids, x => factory.spawn(GameHelper.get_loot(x), SpawnSource.Tutorial, true));
    };

    fill(new[] { "ArcadeMonkey01" });
    Assert.Equal(1f, prize_utility());
    fill(new[] { "ArcadeMonkey01", "CapsuleCoins", "CapsuleTickets" });
    // One prize among three objects reads 0.625, to three decimal places. One prize alone, or two
    // prizes with one capsule, reads 1.
    Assert.Equal(0.625f, prize_utility(), 3);
    fill(new[] { "ArcadeMonkey01", "ArcadeMonkey02", "CapsuleCoins" });
    Assert.Equal(1f, prize_utility());

    // Below the unlock grabs only resource capsules come.
    for (int i = 0; i < 20; i++) {
      Assert.IsType<LootCapsuleResource>(spawn_logic.get_random_capsule());
    }

    // The countdown starts once the mystery capsule unlocks at 15 grabs.
    Assert.InRange(spawn_logic.GrabsUntilCapsuleMysteryReward, 30, 40);
    // Spending one grab fewer than the countdown leaves it at 1 with still no mystery capsule. The
    // last grab makes the next draw one, and the countdown restarts between 15 and 25.
    grab(spawn_logic.GrabsUntilCapsuleMysteryReward - 1);
    Assert.Equal(1, spawn_logic.GrabsUntilCapsuleMysteryReward);
    Assert.IsNotType<LootCapsuleMysteryReward>(spawn_logic.get_random_capsule());
    grab(1);
    Assert.IsType<LootCapsuleMysteryReward>(spawn_logic.get_random_capsule());
    Assert.InRange(spawn_logic.GrabsUntilCapsuleMysteryReward, 15, 25);

    // None while one is in the machine.
    factory.spawn(CapsuleManager.Instance.get_capsule("CapsuleMysteryReward"), SpawnSource.Normal, true);
    // Even with the whole countdown spent, the mystery capsule already in the machine holds the
    // draw back.
    grab(spawn_logic.GrabsUntilCapsuleMysteryReward);
    Assert.IsNotType<LootCapsuleMysteryReward>(spawn_logic.get_random_capsule());

    // Its acquisition draws a reward and queues the popup; a decline is counted.
    LootCapsuleMysteryReward mystery = (LootCapsuleMysteryReward)CapsuleManager.Instance.get_capsule("CapsuleMysteryReward");
    mystery.acquire(AcquisitionType.ClawGrab);
    Assert.IsType<RewardResource>(Assert.Single(mystery.Rewards));
    Assert.Same(mystery, PopupMysteryReward.PendingLootEventData.loot);
    mystery.decline();
    Assert.Equal(1, LootCapsuleMysteryReward.NumDeclineVideo);
  }

  [Fact]
  public void spawn_positions_cover_the_machine_floor_around_the_bin_by_area()
  {
    // No machine is chosen here, so the spawn area comes from the scene itself.
    GameRun.start(0.1f);
    SpawnArea area = UnityEngine.Object.FindObjectOfType<SpawnArea>();
    int beside_bin = 0;

    // 3000 draws. Each must lie at height 1 on the floor from -2 to 2 in x and z, and outside the
    // bin corner where x and z are both below -1.
    for (int i = 0; i < 3000; i++) {
      Vector3 p = area.get_random_spawn_position();
      Assert.Equal(1f, p.y);
      Assert.InRange(p.x, -2f, 2f);
      Assert.InRange(p.z, -2f, 2f);
      Assert.False(p.x < -1f && p.z < -1f, "inside the bin: " + p);
      // Counts draws in the strip with z below -1. The floor is 4 by 4 = 16, minus the 1-unit bin,
      // giving 15. The strip is 3 by 1, so the expected share is 3/15 = 0.2.
      beside_bin += p.z < -1f ? 1 : 0;
    }

    // The strip beside the bin is 3 of the 15 square units.
    Assert.InRange(beside_bin / 3000f, 0.17f, 0.23f);
  }
}
