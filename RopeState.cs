/// <summary>
/// Phases of the rope's trip from the bin and back.
/// </summary>
public enum RopeState {
  WaitingAtBin,
  MovingToTarget,
  Lowering,
  Raising,
  ReturningToBin
}
