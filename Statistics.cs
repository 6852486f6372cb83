/*
 * Each counter is an int in the save system, under a key made of the prefix and a name, so it
 * lasts as long as the save does. on_setup hooks static listeners to the resource, loot, boost and
 * prize wheel events, and these listeners do all of the counting. Readers call get, which parses
 * the stored value each time and gives 0 when the value is missing.
 */
using System;

/// <summary>
/// The player's lifetime counters, kept in the save as they change: grabs (a spend with source Grab counts one,
/// a GrabRefund takes it back), times a grab left too little for the next one, prize wheel spins, loot acquired
/// by kind, resources gained and boosts activated from the shop (purchased) or otherwise (collected).
/// </summary>
public static class Statistics {
  /// <summary>
  /// For example, buying a fast-rope boost in the shop bumps
  /// "Statistics::BoostsPurchased::FastRope".
  /// </summary>
  private const string SAVE_KEY = "Statistics::";

  public static event Action<int> on_grab_attempts_changed_event;

  public static int NumGrabAttempts { get { return get("NumGrabAttempts"); } }
  public static int TotalGrabsDepletedCount { get { return get("TotalGrabsDepletedCount"); } }
  public static int NumPrizeWheelSpinAttempts { get { return get("NumPrizeWheelSpinAttempts"); } }
  public static int NumLootPrizeAquired { get { return get("NumLootPrizeAquired"); } }
  public static int NumLootCapsuleAquired { get { return get("NumLootCapsuleAquired"); } }
  public static int NumLootCapsuleClawAquired { get { return get("NumLootCapsuleClawAquired"); } }
  public static int NumLootCapsuleBoostAcquired { get { return get("NumLootCapsuleBoostAcquired"); } }
  public static int NumLootCapsuleResourceAcquired { get { return get("NumLootCapsuleResourceAcquired"); } }
  public static int NumLootCapsuleMysteryRewardAcquired { get { return get("NumLootCapsuleMysteryRewardAcquired"); } }

  public static int get_num_acquired(PlayerResourceType type) {
    return get("Acquired::" + type);
  }

  public static int get_boosts_collected_count(BoostType type) {
    return get("BoostsCollected::" + type);
  }

  public static int get_boosts_purchased_count(BoostType type) {
    return get("BoostsPurchased::" + type);
  }

  /// <summary>
  /// Unsubscribing before each subscribe means repeated setups never count one event twice.
  /// </summary>
  public static void on_setup() {
    PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
    PlayerResource.on_resource_changed_event += on_resource_changed_listener;
    LootBase.on_loot_acquired_event -= on_loot_acquired_listener;
    LootBase.on_loot_acquired_event += on_loot_acquired_listener;
    Boost.on_boost_activated_event -= on_boost_activated_listener;
    Boost.on_boost_activated_event += on_boost_activated_listener;
    ScreenPrizeWheel.on_prize_wheel_spin_event -= on_prize_wheel_spin_listener;
    ScreenPrizeWheel.on_prize_wheel_spin_event += on_prize_wheel_spin_listener;
  }

  private static int get(string name) {
    return SaveSystem.get_int(SAVE_KEY + name, 0);
  }

  /// <summary>
  /// Reads the current value and writes it back with the delta added; delta may be negative.
  /// </summary>
  private static void add(string name, int delta = 1) {
    SaveSystem.set_int(SAVE_KEY + name, get(name) + delta);
  }

  private static void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source) {
    // Only gains are counted, so spending a resource does not lower its acquired total.
    if (delta > 0) {
      add("Acquired::" + type, delta);
    }

    if (source != PlayerResourceSource.Grab && source != PlayerResourceSource.GrabRefund) {
      return;
    }

    // A refund subtracts the attempt its grab added, and it never touches the depleted count.
    int grabs = source == PlayerResourceSource.Grab ? 1 : -1;
    add("NumGrabAttempts", grabs);

    // Checked after the grab's spend, so it counts a grab that left too little for the next one;
    // with no current machine nothing is counted.
    if (grabs > 0 && MachineManager.CurrentMachine != null && !PlayerResourceManager.Instance.has_amount(MachineManager.CurrentMachine.GrabAttemptCost)) {
      add("TotalGrabsDepletedCount");
    }

    if (on_grab_attempts_changed_event != null) {
      on_grab_attempts_changed_event(grabs);
    }
  }

  private static void on_loot_acquired_listener(LootEventData loot_event_data) {
    LootBase loot = loot_event_data.loot;
    if (loot is LootPrize) {
      add("NumLootPrizeAquired");
    }
    // Prize and capsule counts are independent, so a loot that is both counts in both.
    if (!(loot is LootCapsule)) {
      return;
    }

    add("NumLootCapsuleAquired");
    // At most one capsule kind is counted; a capsule of another kind adds only to the total.
    if (loot is LootCapsuleClaw) {
      add("NumLootCapsuleClawAquired");
    }
    else if (loot is LootCapsuleBoost) {
      add("NumLootCapsuleBoostAcquired");
    }
    else if (loot is LootCapsuleResource) {
      add("NumLootCapsuleResourceAcquired");
    }
    else if (loot is LootCapsuleMysteryReward) {
      add("NumLootCapsuleMysteryRewardAcquired");
    }
  }

  private static void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added) {
    add((activation_type == BoostActivationType.Shop ? "BoostsPurchased::" : "BoostsCollected::") + boost.BoostType);
  }

  private static void on_prize_wheel_spin_listener(LootBase loot, bool free_spin) {
    // Free and paid spins count alike.
    add("NumPrizeWheelSpinAttempts");
  }
}
