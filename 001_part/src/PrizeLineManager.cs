using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeLineManager : MonoBehaviourSingleton<PrizeLineManager> {
  public static event Action on_all_current_prize_lines_complete_event;

  [SerializeField]
  private List<PrizeLine> m_prize_lines = new List<PrizeLine>();

  public List<PrizeLine> PrizeLines {
    get { return m_prize_lines; }
  }

  public List<PrizeLine> CurrentPrizeLines { // GAP
    get { return new List<PrizeLine>(); }
  }

  private void Awake() {
    Instance = this;
  }

  public void get_prize_line_status(MachineType type, out int filled, out int total) { // GAP
    filled = 0;
    total = 0;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
