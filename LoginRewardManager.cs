using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On the first login of a new check-in day (Main's on_date_changed_event) grants the slot of that day: the next
/// slot when the last check-in was the day before (the last slot repeats), the first slot otherwise.
/// </summary>
public class LoginRewardManager : MonoBehaviourSingleton<LoginRewardManager> {
  private const string LAST_CHECK_IN_DATE_SAVE_KEY = "LoginRewardManager::LastCheckInDate";
  private const string SLOT_SAVE_KEY = "LoginRewardManager::Slot";

  public static event Action<LoginRewardSlot> on_login_reward_event;

  [SerializeField]
  private List<LoginRewardSlot> m_slots = new List<LoginRewardSlot>();

  private int m_slot_index;

  public bool IsWaitingForFirstLoginReward { get; private set; }
  public DateTime LastCheckInDate { get; private set; }

  public void on_setup() {
    Main.on_date_changed_event -= on_date_changed_listener;
    Main.on_date_changed_event += on_date_changed_listener;
  }

  public void load() {
    LastCheckInDate = SaveSystem.get_date(LAST_CHECK_IN_DATE_SAVE_KEY);
    m_slot_index = SaveSystem.get_int(SLOT_SAVE_KEY, 0);
    IsWaitingForFirstLoginReward = LastCheckInDate == default(DateTime);
  }

  public void save() {
    SaveSystem.set_date(LAST_CHECK_IN_DATE_SAVE_KEY, LastCheckInDate);
    SaveSystem.set_int(SLOT_SAVE_KEY, m_slot_index);
  }

  private void on_date_changed_listener() {
    DateTime check_in_date = GameHelper.convert_to_check_in_date(Main.LastConfirmedDate);
    if (m_slots.Count == 0 || check_in_date <= LastCheckInDate) {
      return;
    }

    m_slot_index = check_in_date == LastCheckInDate.AddDays(1) ? Mathf.Min(m_slot_index + 1, m_slots.Count - 1) : 0;
    LastCheckInDate = check_in_date;
    IsWaitingForFirstLoginReward = false;

    LoginRewardSlot slot = m_slots[m_slot_index];
    foreach (PlayerResourceChangeData reward in slot.Rewards) {
      PlayerResourceManager.Instance.add_amount(reward, PlayerResourceSource.Login);
    }

    if (on_login_reward_event != null) {
      on_login_reward_event(slot);
    }
  }
}
