using System;
using UnityEngine;

public class PlayerResourceManager : MonoBehaviourSingleton<PlayerResourceManager> {
  public static event Action<PlayerResourceType, int> on_resource_remove_failed_event;

  private void Awake() {
    Instance = this;
  }

  public int get_amount(PlayerResourceType type) { // GAP
    return 0;
  }

  public bool has_amount(PlayerResourceChangeData data) { // GAP
    return false;
  }

  public void add_amount(PlayerResourceType type, int amount, PlayerResourceSource source) { // GAP
  }

  public void add_amount(PlayerResourceChangeData data, PlayerResourceSource source) { // GAP
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
