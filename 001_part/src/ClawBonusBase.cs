using System;

public class ClawBonusBase {
  public static event Action<ClawBonusBase> on_claw_proc_event;

  public ClawBonusType ClawBonusType { get; protected set; }
  public int Level { get; protected set; }
}
