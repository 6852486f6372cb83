using UnityEngine;

public class ScreenManager : MonoBehaviourSingleton<ScreenManager> {
  public ScreenBase get_top_screen() { // GAP
    return null;
  }

  public bool is_any_active() { // GAP
    return false;
  }

  public bool is_active<T>() where T : ScreenBase { // GAP
    return false;
  }

  public T get<T>() where T : ScreenBase { // GAP
    return null;
  }

  private void Awake() {
    Instance = this;
  }
}
