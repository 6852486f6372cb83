/*
 * Holds one mission's objective, reward and assistance together with the id of the generator that
 * made it, and relays objective completion as a static mission-complete event. Newly generated
 * missions raise on_new_mission_started_event after setup; missions rebuilt from a save key do
 * not. All parts persist under keys derived from one base key, e.g. base K gives K +
 * "Objective::", K + "Reward::", K + "Assistance::" and K + "UniqueGeneratorID".
 */
using System;

public class Mission {
  public Mission(ObjectiveBase objective, RewardBase reward, string mission_generator_id, MissionAssistance mission_assistance) {
    Objective  = objective;
    Reward     = reward;
    UniqueGeneratorID = mission_generator_id;
    Assistance = mission_assistance;

    // Setup runs before the start event, so its listeners see the objective listener and
    // assistance already wired.
    on_setup();

    if (on_new_mission_started_event != null) {
      on_new_mission_started_event(this);
    }
  }

  public Mission(string save_key) {
    // Loading must come first because on_setup reads the loaded objective and assistance.
    load(save_key);
    on_setup();
  }

#region Events

  public static Action<Mission, bool> on_mission_complete_event;
  public static Action<Mission>       on_mission_rewards_consumed_event;
  public static Action<Mission>       on_new_mission_started_event = null;

#endregion

#region Public Properties

  public ObjectiveBase Objective           { get; protected set; }
  public RewardBase    Reward              { get; protected set; }
  public MissionAssistance Assistance      { get; protected set; }
  public string        UniqueGeneratorID       { get; private set; }

  public string IconName {
    get { return string.Empty; }
  }

#endregion

#region External Control Methods

  public void on_setup() {
    // An objective already complete when loaded gets no completion listener, so mission-complete
    // is not raised again from it.
    if (Objective.Progress < 1.0f) {
      Objective.on_objective_completed_event += on_objective_completed_listener;
    }

    // Assistance receives the objective even when it is complete and decides for itself whether to
    // act.
    Assistance.on_setup(Objective);
  }

  public void on_objective_completed_listener(bool force_skipped) {
    // Unsubscribing first means each mission reports completion once.
    Objective.on_objective_completed_event -= on_objective_completed_listener;

    if (on_mission_complete_event != null) {
      on_mission_complete_event(this, force_skipped);
    }
  }

  /// <summary>
  /// Activate the rewards.  Once rewards have been activated & processed, the event will fire (on_mission_rewards_consumed_event).
  /// </summary>
  public void consume_rewards() {
    // Reward activation runs before the consumed event is raised.
    Reward.activate();

    if (on_mission_rewards_consumed_event != null) {
      on_mission_rewards_consumed_event(this);
    }
  }

#endregion

#region Save & Load

  /// <summary>
  /// An empty generator id is written as an empty string, over what an earlier mission left there.
  /// </summary>
  public void save(string save_key) {
    if (!string.IsNullOrEmpty(UniqueGeneratorID)) {
      SaveSystem.set_string(get_mission_unique_generator_id_save_key(save_key), UniqueGeneratorID);
    } else {
      SaveSystem.set_string(get_mission_unique_generator_id_save_key(save_key), string.Empty);
    }

    Objective.save(get_objectives_save_key_base(save_key));
    Reward.save(get_rewards_save_key_base(save_key));
    Assistance.save(get_assistance_save_key_base(save_key));
  }

  private void load(string save_key) {
    // A missing key loads as an empty id.
    UniqueGeneratorID = SaveSystem.get_string(get_mission_unique_generator_id_save_key(save_key), string.Empty);

    Objective         = LoadHelper.load_objective(get_objectives_save_key_base(save_key));
    Reward            = LoadHelper.load_reward(get_rewards_save_key_base(save_key));
    Assistance        = new MissionAssistance(get_assistance_save_key_base(save_key));
  }

  private static string get_objectives_save_key_base(string save_key_base) {
    return save_key_base + "Objective::";
  }

  private static string get_rewards_save_key_base(string save_key_base) {
    return save_key_base + "Reward::";
  }

  private static string get_assistance_save_key_base(string save_key_base) {
    return save_key_base + "Assistance::";
  }

  private static string get_mission_unique_generator_id_save_key(string save_key_base) {
    return save_key_base + "UniqueGeneratorID";
  }

#endregion
}
