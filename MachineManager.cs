using System;
using System.Collections.Generic;
using UnityEngine;

public class MachineManager : MonoBehaviourSingleton<MachineManager> {
  public static event Action<MachineType> on_machine_set_event;

  [SerializeField]
  private List<Machine> m_machines = new List<Machine>();

  public static Machine CurrentMachine { get; private set; }

  public static MachineType CurrentMachineType {
    get { return CurrentMachine != null ? CurrentMachine.MachineType : MachineType.None; }
  }

  public List<Machine> Machines {
    get { return m_machines; }
  }

  private void Awake() {
    Instance = this;
    // A new game has no machine set up yet.
    CurrentMachine = null;
  }

  /// <summary>
  /// The machine with the highest unlock level at or below level; null if none is unlocked.
  /// </summary>
  public Machine get_max_unlocked_machine(int level) {
    Machine max_machine = null;

    foreach (Machine machine in m_machines) {
      if (machine.UnlockLevel <= level && (max_machine == null || machine.UnlockLevel >= max_machine.UnlockLevel)) {
        max_machine = machine;
      }
    }

    return max_machine;
  }

  public void set_current_machine(MachineType type) {
    CurrentMachine = m_machines.Find(x => x.MachineType == type);

    if (on_machine_set_event != null) {
      on_machine_set_event(type);
    }
  }
}
