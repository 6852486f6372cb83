using System;
using UnityEngine;

[Serializable]
public class Machine {
  [SerializeField]
  private MachineType m_machine_type;
  [SerializeField]
  private string m_display_name;
  [SerializeField]
  private string m_dlc_bundle_id;
  [SerializeField]
  private PlayerResourceChangeData m_grab_attempt_cost;

  public MachineType MachineType {
    get { return m_machine_type; }
  }

  public string DisplayName {
    get { return m_display_name; }
  }

  public bool Unlocked { // GAP
    get { return false; }
  }

  public bool IsAvailableOnDisk { // GAP
    get { return false; }
  }

  public string DLCBundleID {
    get { return m_dlc_bundle_id; }
  }

  public PlayerResourceChangeData GrabAttemptCost {
    get { return m_grab_attempt_cost; }
  }
}
