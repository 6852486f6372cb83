using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward of one consecutive check-in day.
/// </summary>
[Serializable]
public class LoginRewardSlot {
  [SerializeField]
  private List<PlayerResourceChangeData> m_rewards = new List<PlayerResourceChangeData>();

  public List<PlayerResourceChangeData> Rewards {
    get { return m_rewards; }
  }
}
