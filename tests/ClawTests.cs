/*
 * Covers the claw machine: a paid grab's state sequence and collection, an object lost on the way
 * back, refused grabs, the claw capsule with upgrade and equip saves, the magnet boost, the grip
 * detector, attribute weights and claw inventory saves. Helpers build bare world objects and claw
 * save data, and open the arcade machine. touch fakes a contact with the grip detector through
 * Host.trigger so a grab has something to hold. grab sends the joystick's grab click and returns
 * the log captured while time runs, which tests search for collection lines. Event handlers
 * attached per test record states, grips and equips in order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ClawTests
{
  /// <summary>
  /// The default layer is 8. The Wall in the grip detector test uses layer 0 and is expected to be
  /// ignored.
  /// </summary>
  static WorldObject make_object(string name, Vector3 position, int layer = 8)
  {
    GameObject go = new GameObject(name);
    go.layer = layer;
    go.transform.position = position;
    go.AddComponent<Rigidbody>();
    go.AddComponent<SphereCollider>();
    go.AddComponent<MeshRenderer>();
    return go.AddComponent<WorldObject>();
  }

  /// <summary>
  /// Arguments come in (points, limit) pairs, and the n-th pair gets bonus type PowerTornado + n.
  /// An odd count throws when i + 1 runs past the end.
  /// </summary>
  static ClawSaveData make_claw(params int[] points_and_limits)
  {
    ClawSaveData claw = new ClawSaveData();
    for (int i = 0; i < points_and_limits.Length; i += 2) {
      claw.Attributes.Add(new ClawAttribute(ClawBonusType.PowerTornado + i / 2) { Points = points_and_limits[i], PointLimit = points_and_limits[i + 1] });
    }
    return claw;
  }

  static PlayerResourceManager Resources { get { return PlayerResourceManager.Instance; } }

  // A first start, then the machine chosen on its screen.
  static void start_machine()
  {
    GameRun.start(2f);
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(2f);
  }

  // A spawned object, renamed so the host can address it, as a contact of the claw's grip detector.
  static WorldObject touch(int index, string name)
  {
    WorldObject world_object = WorldObjectFactory.Instance.SpawnedObjects[index];
    world_object.name = name;
    Host.trigger("Claw/GripDetector", "WorldObjectFactory/" + name);
    return world_object;
  }

  static string grab(float seconds = 6f)
  {
    return GameRun.capture(() => { Host.send("JoystickManager", "on_grab_click", null); Host.run(seconds); });
  }

  [Fact]
  public void a_grab_pays_runs_the_claw_through_its_states_and_drops_what_it_grips_into_the_bin()
  {
    start_machine();
    int coins = Resources.get_amount(PlayerResourceType.CurrencyLimited);
    List<ClawState> states = new List<ClawState>();
    List<string> grips = new List<string>();
    ClawLogic.on_claw_state_change_event += states.Add;
    ClawLogic.on_grip_event += list => grips.Add(list[0].name);
    ClawLogic.on_grip_failed_event += x => grips.Add("failed");
    WorldObject target = touch(0, "Target");

    // After 3 s one coin has been paid, one attempt counted, and the target is parented to the
    // claw, meaning it is held.
    string log = grab(3f);
    Assert.Equal(coins - 1, Resources.get_amount(PlayerResourceType.CurrencyLimited));
    Assert.Equal(1, Statistics.NumGrabAttempts);
    Assert.True(target != null && target.transform.parent == ClawManager.Current.transform);
    log += GameRun.capture(() => Host.run(3f));
    Assert.Equal(new[] { ClawState.Opening, ClawState.Lowering, ClawState.Closing, ClawState.Raising, ClawState.WaitingForReturn, ClawState.Releasing, ClawState.Idle }, states);
    // The target compares equal to null once destroyed, yet the reference still reads its
    // LootReference below.
    Assert.True(target == null);
    Assert.Contains("Collect Items - - - {Type=ClawCollection,ID=" + target.LootReference.UniqueID, log);

    int spawned = WorldObjectFactory.Instance.SpawnedObjects.Count;
    // A second grab with no contact ends in a failed grip, spawns nothing and collects nothing.
    log = grab();
    Assert.Equal(new[] { "Target", "failed" }, grips);
    Assert.Equal(spawned, WorldObjectFactory.Instance.SpawnedObjects.Count);
    Assert.DoesNotContain("Collect Items", log);
  }

  [Fact]
  public void an_object_that_leaves_the_grip_on_the_way_back_is_lost_and_stays_in_the_machine()
  {
    start_machine();
    WorldObject target = touch(0, "Target");
    // 3.5 s after the click, the claw is waiting for its return.
    grab(3.5f);
    Assert.Equal(ClawState.WaitingForReturn, ClawManager.Current.State);
    List<ClawState> states = new List<ClawState>();
    ClawLogic.on_claw_state_change_event += states.Add;

    Host.trigger_exit("Claw/GripDetector", "Target");
    Host.run(3f);
    Assert.Equal(new[] { ClawState.ObjectLostOnReturn, ClawState.Releasing, ClawState.Idle }, states);
    Assert.Contains(target, WorldObjectFactory.Instance.SpawnedObjects);
    // The lost object goes back under the factory's transform and stays in SpawnedObjects.
    Assert.Same(WorldObjectFactory.Instance.transform, target.transform.parent);
  }

  [Fact]
  public void a_grab_is_refused_while_the_claw_is_busy_and_when_the_coins_cannot_pay()
  {
    start_machine();
    grab(1f);
    // The second click comes while the first grab is still running, so only one attempt is
    // counted.
    grab(1f);
    Assert.Equal(1, Statistics.NumGrabAttempts);
    Host.run(5f);

    // Subtracting the whole balance brings the coins to zero.
    Resources.add_amount(PlayerResourceType.CurrencyLimited, -Resources.get_amount(PlayerResourceType.CurrencyLimited), PlayerResourceSource.Grab);
    List<ClawState> states = new List<ClawState>();
    ClawLogic.on_claw_state_change_event += states.Add;
    grab(1f);
    Assert.Empty(states);
    Assert.Equal(0, Resources.get_amount(PlayerResourceType.CurrencyLimited));
    // The refused grab changes no state and leaves the information popup on top.
    Assert.NotNull(PopupManager.Instance.get_top_popup() as PopupPlayerResourceInfo);
  }

  [Fact]
  public void a_claw_capsule_gives_the_first_claw_and_its_upgrade_and_equip_are_saved()
  {
    start_machine();
    LootBase capsule = CapsuleManager.Instance.get_capsule("CapsuleClaw");
    WorldObjectFactory.Instance.spawn(capsule, SpawnSource.Normal, true);
    // The capsule's place in SpawnedObjects is looked up so that touch renames and triggers that
    // object.
    touch(WorldObjectFactory.Instance.SpawnedObjects.FindIndex(x => x.LootReference == capsule), "Capsule");
    grab();

    ClawInventory inventory = ClawInventory.Instance;
    Assert.True(ClawManager.Instance.HasGottenFirstClaw);
    Assert.Equal("BoostMagnetClaw: 0 / 2", string.Join(", ", inventory.EquippedClaw.Attributes));
    inventory.add_claw(make_claw(0, 4));
    Resources.add_amount(PlayerResourceType.CurrencyPrimary, 60, PlayerResourceSource.Mission);
    inventory.upgrade(0);
    // 60 tickets less the upgrade price leave 10, so that upgrade cost 50.
    Assert.Equal(10, Resources.get_amount(PlayerResourceType.CurrencyPrimary));
    // A full claw and a price beyond the tickets are refused.
    inventory.upgrade(0);
    inventory.upgrade(1);
    Assert.Equal(10, Resources.get_amount(PlayerResourceType.CurrencyPrimary));
    Assert.Equal(0, inventory.Claws[1].Level);
    inventory.equip(1);
    Host.quit();

    GameRun.start(1f, fresh: false);
    inventory = ClawInventory.Instance;
    Assert.Equal("BoostMagnetClaw: 2 / 2", string.Join(", ", inventory.Claws[0].Attributes));
    Assert.Equal(2, inventory.Claws[0].Level);
    Assert.Same(inventory.Claws[1], inventory.EquippedClaw);
  }

  [Fact]
  public void the_magnet_pulls_its_objects_on_a_grip_and_drops_a_weighted_count()
  {
    start_machine();
    // 2000 draws of the drop count: 0 must come up 54 to 66 percent of the time, and 2 must come
    // up 6 to 14 percent.
    BoostMagnetClaw magnet = (BoostMagnetClaw)BoostManager.Instance.get_boost(BoostType.MagnetClaw);
    int[] drops = new int[3];
    for (int i = 0; i < 2000; i++) {
      drops[magnet.get_random_objects_to_drop()]++;
    }
    Assert.InRange(drops[0], 1080, 1320);
    Assert.InRange(drops[2], 120, 280);

    magnet.activate(BoostActivationType.Shop);
    touch(0, "Target");
    string log = grab(3f);
    // With the magnet active, three objects are pulled. The log then holds one claw collection and
    // three magnet collections, and the pulled list is emptied.
    Assert.Equal(3, ClawManager.Current.EffectMagnet.PulledObjects.Count);
    log += GameRun.capture(() => Host.run(3f));
    Assert.Single(Regex.Matches(log, "Type=ClawCollection"));
    Assert.Equal(3, Regex.Matches(log, "Type=MagnetCollection").Count);
    Assert.Empty(ClawManager.Current.EffectMagnet.PulledObjects);
  }

  [Fact]
  public void grip_detector_keeps_one_entry_per_world_object_and_finds_the_closest()
  {
    GameRun.start();
    ClawGripDetector detector = GameObject.Find("GripDetector").GetComponent<ClawGripDetector>();
    Vector3 center = detector.transform.position;
    WorldObject near = make_object("Near", center + new Vector3(0.5f, 0, 0));
    WorldObject far = make_object("Far", center + new Vector3(0, 0.8f, 0));
    make_object("Wall", center, 0);
    List<WorldObject> entered = new List<WorldObject>(), exited = new List<WorldObject>();
    detector.on_object_entered_event += entered.Add;
    detector.on_object_exited_event += exited.Add;

    // Near is triggered twice and Wall is on layer 0. Collisions keeps the order of entry with no
    // duplicate and without the wall.
    foreach (string name in new[] { "Far", "Near", "Near", "Wall" }) {
      Host.trigger("Claw/GripDetector", name);
    }
    Assert.Equal(new[] { far, near }, detector.Collisions);
    Assert.Equal(new[] { far, near }, entered);
    Assert.Same(near, detector.get_closest_object());
    // Near lies 0.5 from the centre, so a limit of 0.4 finds no object.
    Assert.Null(detector.get_closest_object(0.4f));

    Host.trigger_exit("Claw/GripDetector", "Near");
    // The repeated exit is ignored: only one exit event fires.
    Host.trigger_exit("Claw/GripDetector", "Near");
    Assert.Equal(new[] { far }, detector.Collisions);
    Assert.Equal(new[] { near }, exited);
  }

  [Fact]
  public void attribute_weight_is_the_missing_points_and_upgrades_fill_only_attributes_with_room()
  {
    ClawSaveData claw = make_claw(2, 2, 0, 3);
    // Weight is limit minus points: 2 - 2 = 0 and 3 - 0 = 3.
    Assert.Equal(new[] { 0, 3 }, claw.Attributes.ConvertAll(x => x.Weight));
    ClawAttribute[] upgraded = null;
    ClawSaveData.on_claw_upgraded_event += (c, a) => upgraded = a;

    claw.upgrade(5);

    // Only the second attribute had room. It is filled to its limit of 3 though 5 was offered, and
    // the event lists only that attribute.
    Assert.Equal(new[] { 2, 3 }, claw.Attributes.ConvertAll(x => x.Points));
    Assert.Equal(new[] { claw.Attributes[1] }, upgraded);
    Assert.Equal(1, claw.Level);
    Assert.False(claw.CanUpgrade);
  }

  [Fact]
  public void owned_and_equipped_claws_survive_a_restart()
  {
    GameRun.start();
    ClawInventory.Instance.add_claw(make_claw(1, 4));
    ClawInventory.Instance.add_claw(make_claw(0, 2, 3, 6));
    List<ClawSaveData> equipped = new List<ClawSaveData>();
    ClawInventory.on_claw_equiped_event += (current, previous) => equipped.Add(previous);
    ClawInventory.Instance.equip(1);
    // equip and sell take list indices. After the restart the test expects two claws, the second
    // added claw equipped, and one equip event.
    ClawInventory.Instance.sell(1);
    Host.quit();

    GameRun.start(1f, fresh: false);
    ClawInventory inventory = ClawInventory.Instance;
    Assert.Equal(2, inventory.Claws.Count);
    Assert.Same(inventory.Claws[1], inventory.EquippedClaw);
    Assert.Equal("PowerTornado: 0 / 2, PowerSpawnUncommonLoot: 3 / 6", string.Join(", ", inventory.EquippedClaw.Attributes));
    Assert.Single(equipped);
  }
}
