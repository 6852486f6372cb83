using System;

public static class Statistics {
  public static event Action<int> on_grab_attempts_changed_event;

  public static int NumGrabAttempts { get; private set; }
  public static int TotalGrabsDepletedCount { get; private set; }
  public static int NumPrizeWheelSpinAttempts { get; private set; }
  public static int NumLootPrizeAquired { get; private set; }
  public static int NumLootCapsuleAquired { get; private set; }
  public static int NumLootCapsuleClawAquired { get; private set; }
  public static int NumLootCapsuleBoostAcquired { get; private set; }
  public static int NumLootCapsuleResourceAcquired { get; private set; }
  public static int NumLootCapsuleMysteryRewardAcquired { get; private set; }

  public static int get_num_acquired(PlayerResourceType type) { // GAP
    return 0;
  }

  public static int get_boosts_collected_count(BoostType type) { // GAP
    return 0;
  }

  public static int get_boosts_purchased_count(BoostType type) { // GAP
    return 0;
  }

  public static void on_setup() { // GAP
  }
}
