using System;
using UnityEngine;

public class Player : MonoBehaviourSingleton<Player> {
  public static event Action<int> on_level_increased_event;
  public static event Action<int> on_level_loaded_event;

  public int Level { get; private set; }

  private void Awake() {
    Instance = this;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
