/*
 * Grants one reward from its list, picked at random and scaled by the level of the proc, then
 * raises a static event with the resource, the amount and the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grants one of its rewards, picked at random, times the attribute's level.
/// </summary>
public class ClawBonusPlayerResourceRandom : ClawBonusBase {
  public static event Action<PlayerResourceType, int, int> on_claw_resource_proc_event;

  [SerializeField]
  private List<PlayerResourceChangeData> m_rewards = new List<PlayerResourceChangeData>();

  protected override void activate() {
    // The integer Range leaves out its upper bound, so each entry from 0 to Count-1 is equally
    // likely.
    PlayerResourceChangeData reward = m_rewards[UnityEngine.Random.Range(0, m_rewards.Count)];
    // For example, a reward of 5 at level 3 grants 15.
    int amount = reward.ChangeAmount * Level;
    PlayerResourceManager.Instance.add_amount(reward.ResourceType, amount, PlayerResourceSource.ClawBonus);

    if (on_claw_resource_proc_event != null) {
      on_claw_resource_proc_event(reward.ResourceType, amount, Level);
    }
  }
}
