using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeLineManager : MonoBehaviourSingleton<PrizeLineManager> {
  private const string LEVEL_SAVE_KEY = "PrizeLineManager::Level::";

  public static event Action on_all_current_prize_lines_complete_event;

  [SerializeField]
  private List<PrizeLine> m_prize_lines = new List<PrizeLine>();

  public List<PrizeLine> PrizeLines {
    get { return m_prize_lines; }
  }

  public List<PrizeLine> CurrentPrizeLines {
    get { return m_prize_lines.FindAll(x => x.MachineType == MachineManager.CurrentMachineType); }
  }

  /// <summary>
  /// Filled counts the machine's lines completed at least once, total all of its lines.
  /// </summary>
  public void get_prize_line_status(MachineType type, out int filled, out int total) {
    List<PrizeLine> prize_lines = m_prize_lines.FindAll(x => x.MachineType == type);

    filled = prize_lines.FindAll(x => x.Level > 0).Count;
    total = prize_lines.Count;
  }

  public void on_setup() {
    LootBase.on_loot_acquired_event += on_loot_acquired_listener;
  }

  public void load() {
    m_prize_lines.ForEach(x => x.load(LEVEL_SAVE_KEY));
  }

  public void save() {
    m_prize_lines.ForEach(x => x.save(LEVEL_SAVE_KEY));
  }

  /// <summary>
  /// A prize may complete its line; the machine is complete when no current line is left below
  /// the level that line reached.
  /// </summary>
  private void on_loot_acquired_listener(LootEventData loot_event_data) {
    LootPrize prize = loot_event_data.loot as LootPrize;
    PrizeLine prize_line = prize == null ? null : m_prize_lines.Find(x => x.MachineType == prize.MachineType && x.PrizeLineType == prize.PrizeLineType);

    if (prize_line == null || !prize_line.update_level(loot_event_data.acquisition_type)) {
      return;
    }

    if (prize_line.MachineType == MachineManager.CurrentMachineType && CurrentPrizeLines.TrueForAll(x => x.Level >= prize_line.Level) &&
        on_all_current_prize_lines_complete_event != null) {
      on_all_current_prize_lines_complete_event();
    }
  }
}
