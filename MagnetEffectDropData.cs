/*
 * A weighted option for a magnet effect: its weight and how many objects it drops.
 */
using System;
using UnityEngine;

[Serializable]
public class MagnetEffectDropData : IWeightedObject {
  [SerializeField]
  private int m_weight;
  [SerializeField]
  private int m_objects_dropped;

  public int Weight {
    get { return m_weight; }
  }

  public int ObjectsDropped {
    get { return m_objects_dropped; }
  }
}
