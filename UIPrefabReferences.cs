using System;
using System.Collections.Generic;
using UnityEngine;

// Holds the UI templates (one inactive object per popup or widget type) and clones them on request.
public class UIPrefabReferences : MonoBehaviourSingleton<UIPrefabReferences> {
  [SerializeField] private GameObject[] m_prefabs = new GameObject[0];

  private readonly Dictionary<Type, GameObject> m_prefabs_by_type = new Dictionary<Type, GameObject>();

  // A popup clone starts hidden when asked (its show() activates it).
  public static T instantiate<T>(bool hidden) where T : Component {
    GameObject prefab = Instance.get_prefab(typeof(T));
    GameObject clone = UnityEngine.Object.Instantiate(prefab);
    clone.name = prefab.name;
    clone.SetActive(!hidden);
    return clone.GetComponent<T>();
  }

  public static T instantiate<T>(Transform parent) where T : Component {
    T item = instantiate<T>(false);
    GameHelper.add_child_to_parent(item.transform, parent);
    item.transform.localPosition = Vector3.zero;
    return item;
  }

  public void on_setup() {
    m_prefabs_by_type.Clear();
    foreach (GameObject prefab in m_prefabs) {
      foreach (MonoBehaviour component in prefab.GetComponents<MonoBehaviour>()) {
        m_prefabs_by_type[component.GetType()] = prefab;
      }
    }
  }

  private GameObject get_prefab(Type type) {
    GameObject prefab;
    if (!m_prefabs_by_type.TryGetValue(type, out prefab)) {
      throw new ArgumentException("No UI prefab for " + type.Name);
    }
    return prefab;
  }
}
