using System;

public class ClawBonusPlayerResourceRandom : ClawBonusBase {
  public static event Action<PlayerResourceType, int, int> on_claw_resource_proc_event;
}
