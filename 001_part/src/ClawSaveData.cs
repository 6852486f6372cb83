using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClawSaveData {
  public static event Action<ClawSaveData, ClawAttribute[]> on_claw_upgraded_event;

  [SerializeField]
  private List<ClawAttribute> m_attributes = new List<ClawAttribute>();
  [SerializeField]
  private int m_level;

  public List<ClawAttribute> Attributes {
    get { return m_attributes; }
  }

  public int Level {
    get { return m_level; }
  }
}
