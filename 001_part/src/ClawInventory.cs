using System;
using System.Collections.Generic;
using UnityEngine;

public class ClawInventory : MonoBehaviourSingleton<ClawInventory> {
  public static event Action<ClawSaveData> on_claw_sold_event;
  public static event Action<ClawSaveData, ClawSaveData> on_claw_equiped_event;

  private List<ClawSaveData> m_claws = new List<ClawSaveData>();

  public List<ClawSaveData> Claws {
    get { return m_claws; }
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
