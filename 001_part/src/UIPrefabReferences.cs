using UnityEngine;

public class UIPrefabReferences : MonoBehaviourSingleton<UIPrefabReferences> {
  public static T instantiate<T>(bool flag) where T : Component { // GAP
    return null;
  }

  public static T instantiate<T>(Transform parent) where T : Component { // GAP
    return null;
  }

  public void on_setup() { // GAP
  }

  private void Awake() {
    Instance = this;
  }
}
