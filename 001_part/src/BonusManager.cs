using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bonuses that grow with the prize lines: each bonus type adds its value per level of every prize line.
/// </summary>
public class BonusManager : MonoBehaviourSingleton<BonusManager> {
  [Serializable]
  public class PrizeLineBonus {
    public PrizeLineBonusType m_type;
    public float m_value_per_level;
  }

  [SerializeField]
  private List<PrizeLineBonus> m_prize_line_bonuses = new List<PrizeLineBonus>();

  private Dictionary<PrizeLineBonusType, float> m_values_per_level = new Dictionary<PrizeLineBonusType, float>();

  private void Awake() {
    Instance = this;
  }

  public float get_prize_line_bonus_float_value(PrizeLineBonusType type) {
    float value_per_level;
    if (!m_values_per_level.TryGetValue(type, out value_per_level)) {
      return 0.0f;
    }

    int levels = 0;
    foreach (PrizeLine prize_line in PrizeLineManager.Instance.PrizeLines) {
      levels += prize_line.Level;
    }
    return levels * value_per_level;
  }

  public void on_setup() {
    m_values_per_level.Clear();
    foreach (PrizeLineBonus bonus in m_prize_line_bonuses) {
      m_values_per_level[bonus.m_type] = bonus.m_value_per_level;
    }
  }
}
