using System;
using UnityEngine;

public class ClawHelper : MonoBehaviourSingleton<ClawHelper> {
  [SerializeField]
  private int m_attribute_points_per_level;

  public int AttributePointsPerLevel {
    get { return m_attribute_points_per_level; }
  }

  public PlayerResourceChangeData get_sell_value(ClawSaveData claw) { // GAP
    return null;
  }
}
