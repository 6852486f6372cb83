using System;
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
}
