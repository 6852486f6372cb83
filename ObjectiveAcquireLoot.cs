// Acquire Amount of the loot with TargetLootID.
public class ObjectiveAcquireLoot : ObjectiveBase, ILootObjective {
  public string TargetLootID { get; private set; }
  public int Amount { get; private set; }
  public int Count { get; private set; }

  /// <summary>
  /// Parameterless so LoadHelper's Activator.CreateInstance can build it; load then fills the
  /// fields and subscribes.
  /// </summary>
  public ObjectiveAcquireLoot() {
  }

  public ObjectiveAcquireLoot(string generator_id, string target_loot_id, int amount) {
    UniqueObjectiveGeneratorID = generator_id;
    TargetLootID               = target_loot_id;
    Amount                     = amount;
    // A new objective listens from construction on; a loaded one subscribes only in load, and only
    // while unfinished.
    LootBase.on_loot_acquired_event += on_loot_acquired_listener;
  }

  public bool is_target(LootBase loot) {
    // Matches on UniqueID alone, so every loot with that id counts; null loot never does.
    return loot != null && loot.UniqueID == TargetLootID;
  }

  public override void save(string save_key) {
    base.save(save_key);
    SaveSystem.set_string(save_key + "TargetLootID", TargetLootID);
    SaveSystem.set_int(save_key + "Amount", Amount);
    SaveSystem.set_int(save_key + "Count", Count);
  }

  public override void load(string save_key) {
    base.load(save_key);
    TargetLootID = SaveSystem.get_string(save_key + "TargetLootID", string.Empty);
    // A missing Amount defaults to 1 and a missing Count to 0.
    Amount       = SaveSystem.get_int(save_key + "Amount", 1);
    Count        = SaveSystem.get_int(save_key + "Count", 0);

    if (Progress < 1.0f) {
      LootBase.on_loot_acquired_event += on_loot_acquired_listener;
    }
  }

  private void on_loot_acquired_listener(LootEventData loot_event_data) {
    // Done, or left behind when a reload put a new copy of its mission in the slot.
    if (Progress >= 1.0f || !MonoBehaviourSingleton<MissionManager>.Instance.Slots.Exists(x => x.Mission != null && x.Mission.Objective == this)) {
      // Unsubscribing inside the handler is how a finished or orphaned objective stops listening;
      // it happens on the next loot event after completion, not at completion itself.
      LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
      return;
    }

    if (!is_target(loot_event_data.loot)) {
      return;
    }

    ++Count;
    // Example: Amount 3 and the third matching loot give 3/3 = 1.0, which completes it; Max keeps
    // an Amount of 0 from dividing by zero.
    set_progress((float)Count / UnityEngine.Mathf.Max(Amount, 1));
  }
}
