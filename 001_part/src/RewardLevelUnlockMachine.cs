using System;

public class RewardLevelUnlockMachine : RewardBase {
  public static event Action<MachineType> on_machine_unlocked_event;
}
