using System;
using System.Collections.Generic;

public static class ClawLogic {
  public static event Action<List<WorldObject>> on_grip_event;
  public static event Action<WorldObject> on_grip_failed_event;
  public static event Action<ClawState> on_claw_state_change_event;
}
