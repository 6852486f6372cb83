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
  }

  public Machine get_max_unlocked_machine(int level) { // GAP
    return null;
  }

  public void set_current_machine(MachineType type) { // GAP
  }
}
