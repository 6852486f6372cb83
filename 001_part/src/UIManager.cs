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
}
