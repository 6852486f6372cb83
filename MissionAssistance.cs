/*
 * Helps with a loot objective by spawning a matching prize or capsule after enough grab attempts
 * without progress. Grab attempt deltas accumulate in the saved MissionAssistanceData, and any
 * progress change on the objective resets the count. Reaching GrabThreshold triggers a spawn, and
 * reaching SpawnMax or full progress ends both subscriptions. on_setup must be called with the
 * objective after construction, from data or from a save key, before anything is tracked.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionAssistance {
#region Public Methods

  public MissionAssistance(MissionAssistanceData data) {
    m_data = data;
  }

  public MissionAssistance(string save_key) {
    load(save_key);
  }

  /// <summary>
  /// Only unfinished loot objectives get assistance, and only while spawns remain.
  /// </summary>
  public void on_setup(ObjectiveBase objective) {
    m_objective_base = objective;
    // A non-loot objective leaves m_loot_objective null and ends setup below.
    m_loot_objective = m_objective_base as ILootObjective;

    // Doesn't apply to this mission type
    if (m_loot_objective == null) {
      return;
    }

    // A finished objective, loaded with its rewards unclaimed, gets no assistance.
    if (m_data.SpawnCount < m_data.SpawnMax && m_objective_base.Progress < 1.0f) {
      ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
      Statistics.on_grab_attempts_changed_event        += on_grab_attempts_changed_listener;
    }
  }

#endregion

#region Save, Load

  public void save(string save_key) {
    m_data.save(save_key);
  }

  private void load(string save_key) {
    m_data = new MissionAssistanceData();
    m_data.load(save_key);
  }

#endregion

  private void increment_grab_count(int delta) {
    m_data.GrabCount += delta;

    // Example: with threshold 5 and count 4, a delta of 1 reaches 5 and tries a spawn; a threshold
    // of 0 tries on every attempt.
    if (m_data.GrabCount < m_data.GrabThreshold) {
      return;
    }

    List<LootBase> valid_targets = new List<LootBase>(
        PrizeManager.Instance.get_current_prizes().FindAll(
          x => { return m_loot_objective.is_target(x); })
    );

    // Capsules with zero Utility are left out; prizes have no such filter.
    valid_targets.AddRange(
        CapsuleManager.Instance.get_current_capsules().FindAll(
          x => { return x.Utility != 0.0f && m_loot_objective.is_target(x); })
    );

    if (valid_targets.Count == 0) {
      Debug.LogWarning("Unable to select target loot for assistance, Objective: " + StringDefinitions.build_description(m_objective_base));
      return;
    }

    LootBase loot = GameHelper.get_random_entry(valid_targets);

    // A queued pick spawns nothing and keeps the count, so the next attempt tries again with a
    // fresh random pick.
    if (WorldObjectFactory.Instance.is_loot_queued(loot)) {
      return;
    }

    WorldObjectFactory.Instance.spawn(loot, SpawnSource.MissionAssistance, false);

    // The count resets only after an actual spawn.
    m_data.GrabCount = 0;
    ++m_data.SpawnCount;

    // Example: with SpawnMax 2, the second spawn ends assistance.
    if (m_data.SpawnCount >= m_data.SpawnMax) {
      ObjectiveBase.on_objective_progress_change_event -= on_objective_progress_change_listener;
      Statistics.on_grab_attempts_changed_event        -= on_grab_attempts_changed_listener;
    }
  }

#region Listeners

  private void on_objective_progress_change_listener(ObjectiveBase objective) {
    if (objective != m_objective_base) {
      return;
    }

    // Any progress change on this objective restarts the grab count.
    m_data.GrabCount = 0;

    // Full progress ends assistance, whatever spawns remain.
    if (m_objective_base.Progress == 1.0f) {
      ObjectiveBase.on_objective_progress_change_event -= on_objective_progress_change_listener;
      Statistics.on_grab_attempts_changed_event        -= on_grab_attempts_changed_listener;
    }
  }

  private void on_grab_attempts_changed_listener(int delta) {
    increment_grab_count(delta);
  }

#endregion

#region Variables

  private MissionAssistanceData m_data             = null;
  private ObjectiveBase         m_objective_base   = null;
  private ILootObjective        m_loot_objective   = null;

#endregion
}
