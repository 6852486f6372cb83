/// <summary>
/// Where a boost activation came from: a shop purchase, a claw bonus proc, or a capsule.
/// </summary>
public enum BoostActivationType {
  Shop,
  ClawBonus,
  Capsule
}
