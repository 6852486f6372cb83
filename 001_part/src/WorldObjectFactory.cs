using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldObjectFactory : MonoBehaviourSingleton<WorldObjectFactory> {
  public static event Action<WorldObject> on_object_spawned_event;
  public static event Action on_objects_loaded_event;
  public static event Action<WorldObject> on_world_object_collected_event;

  private List<WorldObject> m_spawned_objects = new List<WorldObject>();

  public List<WorldObject> SpawnedObjects {
    get { return m_spawned_objects; }
  }

  public void spawn(LootBase loot, SpawnSource source, bool flag) { // GAP
  }

  public bool is_loot_queued(LootBase loot) { // GAP
    return false;
  }

  public bool is_spawned<T>(bool flag) where T : LootBase { // GAP
    return false;
  }

  public void acquire(WorldObject world_object) { // GAP
  }

  public void load_world_objects(MachineType machine_type) { // GAP
  }

  public void on_world_setup() { // GAP
  }

  public void save() { // GAP
  }
}
