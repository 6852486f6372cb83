using System;
using System.Collections.Generic;
using UnityEngine;

// Resource flyoffs: amounts flying from where they were earned to their counter. Each one is tracked by its
// kind until it lands.
public class FlyoffManager : MonoBehaviourSingleton<FlyoffManager> {
  [SerializeField] private float m_flyoff_duration = 1f;

  private readonly List<KeyValuePair<Type, float>> m_active = new List<KeyValuePair<Type, float>>();

  public bool is_any_active(List<Type> exclusions) {
    m_active.RemoveAll(x => x.Value <= Time.time);
    return m_active.Exists(x => !exclusions.Contains(x.Key));
  }

  // Returns the seconds until the flyoffs have landed.
  public float show_popup_resource_flyoffs(UIBase requester, PlayerResourceType type, int amount, float delay, Transform origin) {
    return add(requester.GetType(), delay);
  }

  public void show_resource_flyoffs<T>(int amount, float delay, Transform origin, bool flag) {
    add(typeof(T), delay);
  }

  private float add(Type type, float delay) {
    float duration = delay + m_flyoff_duration;
    m_active.Add(new KeyValuePair<Type, float>(type, Time.time + duration));
    return duration;
  }
}
