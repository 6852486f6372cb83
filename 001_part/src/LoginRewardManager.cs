using System;
using UnityEngine;

public class LoginRewardManager : MonoBehaviourSingleton<LoginRewardManager> {
  public static event Action<LoginRewardSlot> on_login_reward_event;

  public bool IsWaitingForFirstLoginReward { get; private set; }
  public DateTime LastCheckInDate { get; private set; }

  private void Awake() {
    Instance = this;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
