using System;
using UnityEngine;

public class Rope : MonoBehaviourSingleton<Rope> {
  public RopeState State { get; private set; }

  public void on_world_setup() { // GAP
  }
}
