using System;
using System.Collections.Generic;
using UnityEngine;

public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager> {
  public bool is_any_active(List<Type> exclusions) { // GAP
    return false;
  }

  public float show_popup_resource_flyoffs(UIBase requester, PlayerResourceType type, int amount, float delay, Transform origin) { // GAP
    return 0f;
  }

  public void show_resource_flyoffs<T>(int amount, float delay, Transform origin, bool flag) { // GAP
  }

  private void Awake() {
    Instance = this;
  }
}
