using System;
using UnityEngine;

public class ClawManager : MonoBehaviourSingleton<ClawManager> {
  public static Claw Current { get; private set; }

  public bool HasGottenFirstClaw { get; set; }

  public void on_world_setup() { // GAP
  }
}
