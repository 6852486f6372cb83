using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager> {
  [SerializeField] private Toaster m_toaster;

  public static Toaster Toaster {
    get { return Instance == null ? null : Instance.m_toaster; }
  }

  // Only components of active objects are found.
  public bool is_active<T>(Transform root) where T : Component {
    return root != null && root.GetComponentsInChildren<T>(false).Length > 0;
  }

  // The device's back key: the top popup goes back, else the top screen closes, else the player is asked to quit.
  public void navigate_backwards() {
    if (MonoBehaviourSingleton<PopupManager>.Instance.is_any_active()) {
      MonoBehaviourSingleton<PopupManager>.Instance.navigate_backwards();
    } else if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active()) {
      MonoBehaviourSingleton<ScreenManager>.Instance.get_top_screen().dismiss();
    } else {
      MonoBehaviourSingleton<PopupManager>.Instance.get<PopupQuit>().show();
    }
  }
}
