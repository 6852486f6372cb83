/// <summary>
/// The kinds of timed boost; None and Invalid share the value -1, so the real types count up from
/// 0.
/// </summary>
public enum BoostType {
  None = -1,
  Invalid = None,
  ResourceMultiplier,
  MagnetClaw,
  FastRope
}
