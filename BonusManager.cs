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

  public float get_prize_line_bonus_float_value(PrizeLineBonusType type) {
    PrizeLineBonus bonus = m_prize_line_bonuses.Find(x => x.m_type == type);
    if (bonus == null) {
      return 0.0f;
    }

    int levels = 0;
    foreach (PrizeLine prize_line in PrizeLineManager.Instance.PrizeLines) {
      levels += prize_line.Level;
    }
    return levels * bonus.m_value_per_level;
  }

  public void on_setup() {
  }
}
