using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's level, which follows the XP resource: level 1 at no XP, and each entry of the table is the XP
/// that completes one more level (the last entry repeats past the table's end). 0 until loaded.
/// </summary>
public class Player : MonoBehaviourSingleton<Player> {
  public static event Action<int> on_level_increased_event;
  public static event Action<int> on_level_loaded_event;

  [SerializeField]
  private List<int> m_xp_per_level = new List<int>();

  public int Level { get; private set; }

  public void on_setup() {
    PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
    PlayerResource.on_resource_changed_event += on_resource_changed_listener;
  }

  public void load() {
    Level = get_level(PlayerResourceManager.Instance.get_amount(PlayerResourceType.XP));

    if (on_level_loaded_event != null) {
      on_level_loaded_event(Level);
    }
  }

  // The level follows the saved XP, so there is nothing of its own to save.
  public void save() {
  }

  private int get_level(int xp) {
    int level = 1;
    while (m_xp_per_level.Count > 0) {
      int needed = m_xp_per_level[Mathf.Min(level - 1, m_xp_per_level.Count - 1)];
      if (needed <= 0 || xp < needed) {
        break;
      }
      xp -= needed;
      ++level;
    }
    return level;
  }

  // One event per level gained; a reward granted by a listener that adds XP again is counted by the same loop.
  private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source) {
    if (type != PlayerResourceType.XP) {
      return;
    }

    while (Level < get_level(PlayerResourceManager.Instance.get_amount(PlayerResourceType.XP))) {
      ++Level;
      if (on_level_increased_event != null) {
        on_level_increased_event(Level);
      }
    }
  }
}
