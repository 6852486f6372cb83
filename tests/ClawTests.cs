using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ClawTests
{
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

  static ClawSaveData make_claw(params int[] points_and_limits)
  {
    ClawSaveData claw = new ClawSaveData();
    for (int i = 0; i < points_and_limits.Length; i += 2) {
      claw.Attributes.Add(new ClawAttribute(ClawBonusType.PowerTornado + i / 2) { Points = points_and_limits[i], PointLimit = points_and_limits[i + 1] });
    }
    return claw;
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

    foreach (string name in new[] { "Far", "Near", "Near", "Wall" }) {
      Host.trigger("Claw/GripDetector", name);
    }
    Assert.Equal(new[] { far, near }, detector.Collisions);
    Assert.Equal(new[] { far, near }, entered);
    Assert.Same(near, detector.get_closest_object());
    Assert.Null(detector.get_closest_object(0.4f));

    Host.trigger_exit("Claw/GripDetector", "Near");
    Host.trigger_exit("Claw/GripDetector", "Near");
    Assert.Equal(new[] { far }, detector.Collisions);
    Assert.Equal(new[] { near }, exited);
  }

  [Fact]
  public void attribute_weight_is_the_missing_points_and_upgrades_fill_only_attributes_with_room()
  {
    ClawSaveData claw = make_claw(2, 2, 0, 3);
    Assert.Equal(new[] { 0, 3 }, claw.Attributes.ConvertAll(x => x.Weight));
    ClawAttribute[] upgraded = null;
    ClawSaveData.on_claw_upgraded_event += (c, a) => upgraded = a;

    claw.upgrade(5);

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
