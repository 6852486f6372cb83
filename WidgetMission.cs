using System;
using System.Collections;
using UnityEngine;

// One mission slot in PopupMissions: shows the slot's mission and collects its reward.
public class WidgetMission : UIBase {
  public static event Action<WidgetMission> on_widget_mission_dismiss_event;

  [SerializeField] private WidgetShifting m_widget_shifting;
  [SerializeField] private UILabel m_label_description;
  [SerializeField] private float m_collect_duration = 0.5f;
  [SerializeField] private PlayerResourceChangeData m_skip_cost;

  public MissionSlot MissionSlot { get; private set; }

  public WidgetShifting WidgetShifting {
    get { return m_widget_shifting; }
  }

  public bool IsBusy { get; private set; }

  public void populate(MissionSlot slot, float delay) {
    MissionSlot = slot;
    IsBusy = true;
    NGUITools.SetActive(gameObject, true);
    StartCoroutine(populate_coroutine(delay));
  }

  public void collect_reward(float delay) {
    IsBusy = true;
    StartCoroutine(collect_reward_coroutine(delay));
  }

  // A click: pays the skip cost and completes the mission as skipped. A cost the wallet cannot cover is
  // refused there, which tells the player.
  public void on_skip_click() {
    if (IsBusy || MissionSlot == null || MissionSlot.Mission == null || MissionSlot.Mission.Objective.Progress >= 1.0f) {
      return;
    }
    if (MonoBehaviourSingleton<PlayerResourceManager>.Instance.spend(m_skip_cost, PlayerResourceSource.MissionSkip)) {
      MissionSlot.Mission.Objective.skip();
    }
  }

  private IEnumerator populate_coroutine(float delay) {
    yield return new WaitForSeconds(delay);

    Mission mission = MissionSlot.Mission;
    if (!MissionSlot.IsUnlocked) {
      m_label_description.text = "Unlocks at level " + MissionSlot.UnlockLevel;
    } else if (mission == null) {
      m_label_description.text = string.Empty;
    } else {
      m_label_description.text = StringDefinitions.build_description(mission.Objective);
      MissionSlot.Viewed = true;
    }
    IsBusy = false;
  }

  // The rewards are consumed first, then the widget dismisses once the slot has been refilled.
  private IEnumerator collect_reward_coroutine(float delay) {
    yield return new WaitForSeconds(delay);

    MissionSlot.Mission.consume_rewards();

    yield return new WaitForSeconds(m_collect_duration);

    IsBusy = false;
    if (on_widget_mission_dismiss_event != null) {
      on_widget_mission_dismiss_event(this);
    }
  }
}
