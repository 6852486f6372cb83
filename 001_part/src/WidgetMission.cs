using System;
using UnityEngine;

public class WidgetMission : UIBase {
  public static event Action<WidgetMission> on_widget_mission_dismiss_event;

  [SerializeField] private WidgetShifting m_widget_shifting;

  public MissionSlot MissionSlot { get; private set; }

  public WidgetShifting WidgetShifting {
    get { return m_widget_shifting; }
  }

  public bool IsBusy { get; private set; }

  public void populate(MissionSlot slot, float delay) { // GAP
    MissionSlot = slot;
  }

  public void collect_reward(float delay) { // GAP
  }
}
