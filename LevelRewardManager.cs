/*
 * on_setup subscribes to the player's level-up event. Each increase scans the table for the best
 * matching entry and pays every resource in it, with the level-up source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants the reward of each level reached: the table's entry with the highest level not above it.
/// </summary>
public class LevelRewardManager : MonoBehaviourSingleton<LevelRewardManager> {
  [Serializable]
  public class LevelReward {
    public int m_level;
    public List<PlayerResourceChangeData> m_rewards = new List<PlayerResourceChangeData>();
  }

  [SerializeField]
  private List<LevelReward> m_level_rewards = new List<LevelReward>();

  public void on_setup() {
    // Removing before adding keeps repeated on_setup calls from subscribing twice.
    Player.on_level_increased_event -= on_level_increased_listener;
    Player.on_level_increased_event += on_level_increased_listener;
  }

  private void on_level_increased_listener(int level) {
    LevelReward reward = null;
    foreach (LevelReward entry in m_level_rewards) {
      // Example: entries at levels 1, 5 and 10 and a new level 7 pick the level 5 entry; among
      // entries sharing a level, the first one listed wins.
      if (entry.m_level <= level && (reward == null || entry.m_level > reward.m_level)) {
        reward = entry;
      }
    }

    // A level below every entry grants nothing.
    if (reward == null) {
      return;
    }

    foreach (PlayerResourceChangeData data in reward.m_rewards) {
      PlayerResourceManager.Instance.add_amount(data, PlayerResourceSource.LevelUpReward);
    }
  }
}
