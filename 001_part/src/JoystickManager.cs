using System;
using UnityEngine;

public class JoystickManager : MonoBehaviourSingleton<JoystickManager> {
  public void on_world_setup() { // GAP
  }
}
