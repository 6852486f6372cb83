/*
 * Drives missions through the game host. start clears pending popup flags, begins a run and
 * chooses the arcade machine. Helpers raise the level with XP, acquire loot, spend coins as grabs
 * and collect spawned objects, each followed by a short host run. Tests check how slots fill,
 * completion and payout through the missions popup, the cooldowns of repeatable generators,
 * reloading after Host.quit in the same save folder, and assistance spawns. A private generator
 * priority is set by reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MissionTests : IDisposable
{
  // A completion while the missions popup is up leaves it pending; the next test's run starts without it.
  public void Dispose()
  {
    PopupMissions.Pending = false;
  }

  private static MissionManager Missions { get { return MissionManager.Instance; } }
  private static PopupManager Popups { get { return MonoBehaviourSingleton<PopupManager>.Instance; } }
  private static PlayerResourceManager Wallet { get { return PlayerResourceManager.Instance; } }

  private static void start(bool fresh = true)
  {
    // These static flags outlive a run, because GameRun only clears delegates, so a flag set by an
    // earlier test is cleared here.
    PopupMissions.Pending = PopupLevelUp.Pending = PopupLoginReward.Pending = PopupRateUs.Pending = false;
    GameRun.start(2f, fresh);
    choose_machine();
  }

  private static void choose_machine()
  {
    Host.send("ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(1f);
  }

  private static void reach_level(int level)
  {
    // Adds XP in steps of 5 until the level is reached. A player already at or above the level
    // gets nothing.
    while (Player.Instance.Level < level) {
      Wallet.add_amount(PlayerResourceType.XP, 5, PlayerResourceSource.Tutorial);
    }
    Host.run(0.5f);
  }

  private static void acquire(string loot_id, int count = 1)
  {
    for (int i = 0; i < count; i++) {
      GameHelper.get_loot(loot_id).acquire(AcquisitionType.ClawGrab);
    }
    Host.run(0.5f);
  }

  // Closes what the pending pass put in front of the missions popup.
  private static void show_missions_popup()
  {
    // At most six passes. Each closes the top popup or, when none is up, shows the pending ones,
    // stopping once the missions popup is on top.
    for (int i = 0; i < 6 && !(Popups.get_top_popup() is PopupMissions); i++) {
      if (Popups.get_top_popup() != null) {
        Popups.navigate_backwards();
      } else {
        Popups.show_pending_popups();
      }
      Host.run(0.5f);
    }
    Host.run(3f);
  }

  [Fact]
  public void a_linear_mission_completes_on_its_loot_pays_through_the_popup_refills_and_survives_a_restart()
  {
    start();
    MissionSlot first = Missions.Slots[0];
    // Level 2 fills the first slot with Linear00 and leaves the second slot empty.
    reach_level(2);
    Assert.Equal("Linear00", first.Mission.UniqueGeneratorID);
    Assert.Null(Missions.Slots[1].Mission);

    acquire("ArcadeMonkey01");
    acquire("ArcadeRobot01");
    // These two acquisitions give progress 0.5, and the third below completes the mission, leaving
    // the popup pending.
    Assert.Equal(0.5f, first.Mission.Objective.Progress);
    int gems = Wallet.get_amount(PlayerResourceType.CurrencyPremium);
    List<PlayerResourceSource> sources = new List<PlayerResourceSource>();
    PlayerResource.on_resource_changed_event += (type, amount, delta, source) => sources.Add(source);
    acquire("ArcadeMonkey01");
    Assert.True(PopupMissions.Pending);

    show_missions_popup();
    // Paying through the popup adds 5 gems, with source Mission among the changes.
    Assert.Equal(gems + 5, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Contains(PlayerResourceSource.Mission, sources);
    // The next linear mission by priority refills the slot; the completed one never runs again.
    Assert.Equal("Linear01", first.Mission.UniqueGeneratorID);
    Assert.False(Missions.LinearMissionGenerators[0].IsGeneratorActive);
    Assert.True(first.Viewed);
    Popups.navigate_backwards();

    // A later slot takes the third linear mission; its prize spawns once, when the coins first run out.
    reach_level(3);
    Assert.Equal("Linear02", Missions.Slots[1].Mission.UniqueGeneratorID);
    // Spends the whole balance one grab at a time, then tops up five coins so later grabs have
    // coins.
    grab(Wallet.get_amount(PlayerResourceType.CurrencyLimited));
    Wallet.add_amount(PlayerResourceType.CurrencyLimited, 5, PlayerResourceSource.Tutorial);
    Assert.Single(WorldObjectFactory.Instance.SpawnedObjects.FindAll(x => x.SpawnSource == SpawnSource.MissionAction && x.LootReference.UniqueID == "ArcadeMonkey03"));
    acquire("ArcadeRobot01");
    // Progress on Linear01 is kept to compare after the restart.
    float progress = first.Mission.Objective.Progress;
    Assert.True(progress > 0f);

    Host.quit();
    // fresh: false reuses the save folder, so slot missions, progress and viewed flags must
    // reload. The second slot was never shown, so it reloads as not viewed.
    start(fresh: false);
    Assert.Equal("Linear01", Missions.Slots[0].Mission.UniqueGeneratorID);
    Assert.Equal(progress, Missions.Slots[0].Mission.Objective.Progress);
    Assert.True(Missions.Slots[0].Viewed);
    Assert.Equal("Linear02", Missions.Slots[1].Mission.UniqueGeneratorID);
    Assert.False(Missions.Slots[1].Viewed);
  }

  private static void set_priority(int index, int priority)
  {
    // m_priority is non-public, and the index selects the linear generator.
    typeof(LinearMissionGenerator).GetField("m_priority", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Missions.LinearMissionGenerators[index], priority);
  }

  private static void grab(int count)
  {
    for (int i = 0; i < count; i++) {
      Wallet.add_amount(PlayerResourceType.CurrencyLimited, -1, PlayerResourceSource.Grab);
    }
    Host.run(0.5f);
  }

  private static void collect_other_than(string loot_id)
  {
    // Collects the first spawned object whose loot differs from the given id, leaving the mission
    // target in place.
    WorldObjectFactory.Instance.acquire(WorldObjectFactory.Instance.SpawnedObjects.Find(x => x.LootReference.UniqueID != loot_id));
    Host.run(0.5f);
  }

  [Fact]
  public void linear_missions_go_by_lowest_priority_one_slot_each_and_a_tie_picks_either()
  {
    start();
    // A lower value goes first: Linear00 at 3 yields to Linear01 at 1, which takes slot 0 while
    // Linear02 takes slot 1.
    set_priority(0, 3);
    set_priority(1, 1);
    reach_level(3);
    Assert.Equal("Linear01", Missions.Slots[0].Mission.UniqueGeneratorID);
    Assert.Equal("Linear02", Missions.Slots[1].Mission.UniqueGeneratorID);

    // Both at priority 1. Each pass empties the slots, refreshes and records slot 0's pick, and
    // twenty passes must pick each at least once.
    set_priority(0, 1);
    Missions.Slots[1].Mission = null;
    HashSet<string> picked = new HashSet<string>();
    for (int i = 0; i < 20; i++) {
      Missions.Slots[0].Mission = null;
      GameObject.Find("MissionManager").SendMessage("refresh_mission_slots");
      picked.Add(Missions.Slots[0].Mission.UniqueGeneratorID);
      Missions.Slots[1].Mission = null;
    }
    Assert.Equal(new HashSet<string> { "Linear00", "Linear01" }, picked);
  }

  [Fact]
  public void repeatable_generators_cool_down_and_skip_objectives_in_play()
  {
    start();
    RepeatableMissionGenerator generator = Missions.PriorityRepeatableMissionGenerator;
    Mission first = generator.generate_mission(new List<Mission>());
    ObjectiveGeneratorBase chosen = generator.ObjectiveGenerators.Find(x => x.UniqueID == first.Objective.UniqueObjectiveGeneratorID);
    ObjectiveGeneratorBase other = generator.ObjectiveGenerators.Find(x => x != chosen);
    // With nothing in play one objective generator is chosen, and its cooldown counter reads 2
    // while the other's reads -1.
    Assert.Equal(new[] { 2, -1 }, new[] { chosen.CooldownCounter, other.CooldownCounter });
    Assert.Equal(PlayerResourceSource.Mission, typeof(RewardResource).GetField("m_source", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(first.Reward));

    Mission second = generator.generate_mission(new List<Mission> { first });
    Assert.Equal(other.UniqueID, second.Objective.UniqueObjectiveGeneratorID);
    // Both in play: nothing, but the counters still tick down.
    Assert.Null(generator.generate_mission(new List<Mission> { first, second }));
    // After these two calls the counters have dropped to 0 and 1, and with nothing in play the
    // first generator is chosen again.
    Assert.Equal(new[] { 0, 1 }, new[] { chosen.CooldownCounter, other.CooldownCounter });
    Assert.Equal(chosen.UniqueID, generator.generate_mission(new List<Mission>()).Objective.UniqueObjectiveGeneratorID);
  }

  [Fact]
  public void a_finished_mission_is_saved_and_loaded_without_completing_twice_then_a_skip_pays_and_completes_the_next()
  {
    start();
    reach_level(2);
    acquire("ArcadeMonkey01", 2);
    Host.quit();
    // After quit, the save holds one mission, with its objective and reward type names under
    // indexed keys.
    Assert.Equal(1, SaveSystem.get_int("Mission::Count", 0));
    Assert.Equal("ObjectiveAcquireLoot", SaveSystem.get_string("Mission[00]::Objective::Type", null));
    Assert.Equal("RewardResource", SaveSystem.get_string("Mission[00]::Reward::Type", null));

    // Before a machine is chosen the missions popup waits, so the finished mission stays in its slot.
    GameRun.start(2f, fresh: false);
    Mission loaded = Missions.Slots[0].Mission;
    Assert.Equal(1f, loaded.Objective.Progress);
    Assert.Equal(5, ((RewardResource)loaded.Reward).Amount);
    choose_machine();
    // Its objective is done: grabs past the threshold spawn no assistance for it.
    List<WorldObject> assisted = new List<WorldObject>();
    WorldObjectFactory.on_object_spawned_event += x => { if (x.SpawnSource == SpawnSource.MissionAssistance) assisted.Add(x); };
    // Five grabs and a collection that spares the target spawn no assistance, because the loaded
    // objective is already done.
    grab(5);
    collect_other_than("ArcadeMonkey01");
    Assert.Empty(assisted);
    acquire("ArcadeMonkey01");
    // Acquiring the target now counts one completed mission for the first linear generator.
    Assert.Equal(1, Missions.LinearMissionGenerators[0].NumMissionsCompleted);

    int gems = Wallet.get_amount(PlayerResourceType.CurrencyPremium);
    int coins = Wallet.get_amount(PlayerResourceType.CurrencyLimited);
    show_missions_popup();
    Assert.Equal(gems + 5, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal("Linear01", Missions.Slots[0].Mission.UniqueGeneratorID);

    Host.send("UI/Popups/PopupMissions/WidgetMission0", "on_skip_click", null);
    Host.run(3f);
    // The skip costs the 5 gems just paid and adds 30 coins, and it completes Linear01's mission.
    Assert.Equal(gems, Wallet.get_amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(coins + 30, Wallet.get_amount(PlayerResourceType.CurrencyLimited));
    Assert.Equal(1, Missions.LinearMissionGenerators[1].NumMissionsCompleted);
  }

  [Fact]
  public void assistance_spawns_a_target_after_the_grab_threshold_without_progress_up_to_its_maximum()
  {
    start();
    reach_level(2);
    List<WorldObject> assisted = new List<WorldObject>();
    WorldObjectFactory.on_object_spawned_event += x => { if (x.SpawnSource == SpawnSource.MissionAssistance) assisted.Add(x); };
    grab(4);
    acquire("ArcadeMonkey01");
    grab(4);
    collect_other_than("ArcadeMonkey01");
    // The acquisition counts as progress, so the grab count starts again and eight grabs in all
    // spawn no assistance yet.
    Assert.Empty(assisted);
    // The machine is full: the target waits for the next free place.
    grab(1);
    collect_other_than("ArcadeMonkey01");
    Assert.Single(assisted);
    Assert.Equal("ArcadeMonkey01", assisted[0].LootReference.UniqueID);
    // Ten more grabs add no second target, because the maximum has been reached.
    grab(10);
    collect_other_than("ArcadeMonkey01");
    Assert.Single(assisted);
  }
}
