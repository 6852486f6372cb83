using System;

public class ScreenPrizeWheel : ScreenBase {
  public static event Action<LootBase, bool> on_prize_wheel_spin_event;
}
