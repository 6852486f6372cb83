using System.Collections.Generic;
using UnityEngine;

public class ClawHelper : MonoBehaviourSingleton<ClawHelper> {
  [SerializeField]
  private int m_attribute_points_per_level;
  [SerializeField]
  private List<PlayerResourceChangeData> m_sell_values = new List<PlayerResourceChangeData>();
  [SerializeField]
  private List<PlayerResourceChangeData> m_upgrade_costs = new List<PlayerResourceChangeData>();

  public int AttributePointsPerLevel {
    get { return m_attribute_points_per_level; }
  }

  /// <summary>
  /// The tables hold one entry per claw level; levels past the end use the last entry.
  /// </summary>
  public PlayerResourceChangeData get_sell_value(ClawSaveData claw) {
    return m_sell_values[Mathf.Clamp(claw.Level, 0, m_sell_values.Count - 1)];
  }

  public PlayerResourceChangeData get_upgrade_cost(ClawSaveData claw) {
    return m_upgrade_costs[Mathf.Clamp(claw.Level, 0, m_upgrade_costs.Count - 1)];
  }
}
