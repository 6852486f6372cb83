using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Animates one float property of a material from a start to an end value over a duration.
/// </summary>
[Serializable]
public class MaterialPropertyFloatInterpolationData {
  [SerializeField]
  private string m_property_name;
  [SerializeField]
  private float m_from;
  [SerializeField]
  private float m_to;
  [SerializeField]
  private float m_duration;

  public IEnumerator interpolate_coroutine(Material material) {
    for (float elapsed = 0.0f; elapsed < m_duration; elapsed += Time.deltaTime) {
      material.SetFloat(m_property_name, Mathf.Lerp(m_from, m_to, elapsed / m_duration));
      yield return null;
    }
    material.SetFloat(m_property_name, m_to);
  }
}
