using UnityEngine;

public class UIManager : MonoBehaviourSingleton<UIManager> {
  [SerializeField] private Toaster m_toaster;

  public static Toaster Toaster {
    get { return Instance == null ? null : Instance.m_toaster; }
  }

  public bool is_active<T>(Transform root) where T : Component {
    if (root == null) {
      return false;
    }
    foreach (T item in root.GetComponentsInChildren<T>(false)) {
      if (item.gameObject.activeInHierarchy) {
        return true;
      }
    }
    return false;
  }
}
