// Stand-in for NGUI: NGUITools (activation and child helpers)
using UnityEngine;

public static class NGUITools {
  public static void SetActive(GameObject go, bool state) {
    if (go != null) {
      go.SetActive(state);
    }
  }

  public static void SetActive(Component component, bool state) {
    if (component != null) {
      component.gameObject.SetActive(state);
    }
  }

  public static void SetActive(Component[] components, bool state) {
    if (components != null) {
      foreach (Component c in components) {
        SetActive(c, state);
      }
    }
  }

  public static GameObject AddChild(GameObject parent) {
    return AddChild(parent, null);
  }

  public static GameObject AddChild(GameObject parent, GameObject prefab) {
    GameObject go = prefab != null ? Object.Instantiate(prefab) : new GameObject();
    if (parent != null) {
      // Local scale keeps the prefab's value here, whereas NGUI's AddChild resets it to one.
      go.transform.SetParent(parent.transform, false);
      go.transform.localPosition = Vector3.zero;
      go.transform.localRotation = Quaternion.identity;
      go.layer = parent.layer;
    }
    return go;
  }
}
