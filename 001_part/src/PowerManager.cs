using System;
using UnityEngine;

public class PowerManager : MonoBehaviourSingleton<PowerManager> {
  public PowerBase get_power(PowerType type) { // GAP
    return null;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
