/*
 * Raises the unlock event with its stored machine type on activation, and persists that type as an
 * int under the save key plus "MachineType".
 */
using System;
using UnityEngine;

// Announces the machine that a level unlocks.
[Serializable]
public class RewardLevelUnlockMachine : RewardBase {
  public static event Action<MachineType> on_machine_unlocked_event;

  [SerializeField] private MachineType m_machine_type = MachineType.None;

  public override void activate() {
    if (on_machine_unlocked_event != null) {
      on_machine_unlocked_event(m_machine_type);
    }
  }

  public override void save(string save_key) {
    base.save(save_key);
    SaveSystem.set_int(save_key + "MachineType", (int)m_machine_type);
  }

  public override void load(string save_key) {
    // A save without this key loads as MachineType.None.
    m_machine_type = (MachineType)SaveSystem.get_int(save_key + "MachineType", (int)MachineType.None);
  }
}
