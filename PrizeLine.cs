using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PrizeLine {
  public static event Action<PrizeLine, AcquisitionType> on_prize_line_complete_event;

  [SerializeField]
  private MachineType m_machine_type;
  [SerializeField]
  private PrizeLineType m_prize_line_type;
  [SerializeField]
  private string m_display_name;

  /// <summary>
  /// Times the line has been completed: the fewest held of any of its prizes.
  /// </summary>
  public int Level { get; private set; }

  public MachineType MachineType {
    get { return m_machine_type; }
  }

  public PrizeLineType PrizeLineType {
    get { return m_prize_line_type; }
  }

  public string DisplayName {
    get { return m_display_name; }
  }

  /// <summary>
  /// Raises the level when every prize of the line is held once more; true if it did.
  /// </summary>
  public bool update_level(AcquisitionType acquisition_type) {
    List<LootPrize> prizes = MonoBehaviourSingleton<PrizeManager>.Instance.get_prizes(m_machine_type, m_prize_line_type, SortType.DisplayName);

    if (prizes.Count == 0 || prizes.Exists(x => x.PrizeCount <= Level)) {
      return false;
    }

    Level++;

    if (on_prize_line_complete_event != null) {
      on_prize_line_complete_event(this, acquisition_type);
    }

    return true;
  }

  public void save(string save_key) {
    SaveSystem.set_int(save_key + m_machine_type + "::" + m_prize_line_type, Level);
  }

  public void load(string save_key) {
    Level = SaveSystem.get_int(save_key + m_machine_type + "::" + m_prize_line_type, 0);
  }
}
