using System;
using System.Collections.Generic;
using UnityEngine;

public class WorldObjectFactory : MonoBehaviourSingleton<WorldObjectFactory> {
  private const string SAVE_KEY = "WorldObjectFactory::";

  public static event Action<WorldObject> on_object_spawned_event;
  public static event Action on_objects_loaded_event;
  public static event Action<WorldObject> on_world_object_collected_event;

  [SerializeField]
  private WorldObject m_world_object_template;
  [SerializeField]
  private SpawnLogic m_spawn_logic;
  [SerializeField]
  private SpawnArea m_spawn_area;
  [SerializeField]
  private int m_max_objects;

  private List<WorldObject> m_spawned_objects = new List<WorldObject>();
  /// <summary>
  /// Loot waiting for room in the machine, with the source it is spawned from.
  /// </summary>
  private List<KeyValuePair<LootBase, SpawnSource>> m_spawn_queue = new List<KeyValuePair<LootBase, SpawnSource>>();
  private MachineType m_machine_type = MachineType.None;

  public List<WorldObject> SpawnedObjects {
    get { return m_spawned_objects; }
  }

  /// <summary>
  /// An immediate spawn comes at once, even into a full machine; other loot waits in the queue
  /// until there is room.
  /// </summary>
  public void spawn(LootBase loot, SpawnSource source, bool immediate) {
    if (immediate) {
      create(loot, source);
      return;
    }

    m_spawn_queue.Add(new KeyValuePair<LootBase, SpawnSource>(loot, source));
    refill();
  }

  public bool is_loot_queued(LootBase loot) {
    return m_spawn_queue.Exists(x => x.Key == loot);
  }

  public bool is_spawned<T>(bool include_queued) where T : LootBase {
    return m_spawned_objects.Exists(x => x.LootReference is T) || (include_queued && m_spawn_queue.Exists(x => x.Key is T));
  }

  /// <summary>
  /// The object's loot is acquired once, even if the object reaches the bin again before it is
  /// gone; a new object takes its place.
  /// </summary>
  public void acquire(WorldObject world_object) {
    if (!m_spawned_objects.Remove(world_object)) {
      return;
    }

    world_object.LootReference.acquire(world_object.AcquisitionType, world_object.GrabsElapsed, world_object.ScreenPosition);

    if (on_world_object_collected_event != null) {
      on_world_object_collected_event(world_object);
    }

    Destroy(world_object.gameObject);
    refill();
  }

  /// <summary>
  /// Keeps the objects of the machine being left, then restores the saved objects of this machine
  /// in place and fills it up.
  /// </summary>
  public void load_world_objects(MachineType machine_type) {
    save();
    m_spawned_objects.ForEach(x => Destroy(x.gameObject));
    m_spawned_objects.Clear();
    m_machine_type = machine_type;

    string save_key = SAVE_KEY + machine_type + "::";
    int count = SaveSystem.get_int(save_key + "Count", 0);

    for (int i = 0; i < count; i++) {
      LootBase loot = GameHelper.get_loot(SaveSystem.get_string(save_key + i + "::LootID", null));

      if (loot != null) {
        instantiate(loot, SaveSystem.get_enum(save_key + i + "::SpawnSource", SpawnSource.Normal)).apply_data(new WorldObjectSaveData(save_key + i + "::"));
      }
    }

    if (on_objects_loaded_event != null) {
      on_objects_loaded_event();
    }

    refill();
  }

  public void on_world_setup() {
    m_spawn_logic.on_world_setup();
    MachineManager.on_machine_set_event += on_machine_set_listener;
  }

  public void save() {
    if (m_machine_type == MachineType.None) {
      return;
    }

    string save_key = SAVE_KEY + m_machine_type + "::";
    SaveSystem.set_int(save_key + "Count", m_spawned_objects.Count);

    for (int i = 0; i < m_spawned_objects.Count; i++) {
      SaveSystem.set_string(save_key + i + "::LootID", m_spawned_objects[i].LootReference.UniqueID);
      SaveSystem.set_enum(save_key + i + "::SpawnSource", m_spawned_objects[i].SpawnSource);
      m_spawned_objects[i].SaveData.save(save_key + i + "::");
    }
  }

  /// <summary>
  /// One draw per free place, queued loot first; a draw that gives nothing leaves its place to the
  /// next refill.
  /// </summary>
  private void refill() {
    if (m_machine_type == MachineType.None) {
      return;
    }

    for (int i = m_spawned_objects.Count; i < m_max_objects; i++) {
      if (m_spawn_queue.Count > 0) {
        create(m_spawn_queue[0].Key, m_spawn_queue[0].Value);
        m_spawn_queue.RemoveAt(0);
        continue;
      }

      LootBase loot = m_spawn_logic.request_random_loot();

      if (loot != null) {
        create(loot, SpawnSource.Normal);
      }
    }
  }

  private void create(LootBase loot, SpawnSource source) {
    WorldObject world_object = instantiate(loot, source);

    if (on_object_spawned_event != null) {
      on_object_spawned_event(world_object);
    }
  }

  /// <summary>
  /// A blank placeholder object for the loot, dropped at a random place of the spawn area.
  /// </summary>
  private WorldObject instantiate(LootBase loot, SpawnSource source) {
    WorldObject world_object = (WorldObject)Instantiate(m_world_object_template, m_spawn_area.get_random_spawn_position(), Quaternion.identity);

    world_object.name = loot.UniqueID;
    world_object.Parent = transform;
    world_object.LootReference = loot;
    world_object.SpawnSource = source;
    m_spawned_objects.Add(world_object);

    return world_object;
  }

  // The first machine of the game brings its objects; later switches load them through Main.
  private void on_machine_set_listener(MachineType type) {
    if (m_machine_type == MachineType.None) {
      load_world_objects(type);
    }
  }
}
