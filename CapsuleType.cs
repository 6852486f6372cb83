/// <summary>
/// The kinds of loot capsule; each kind can be locked until a set number of grab attempts.
/// </summary>
public enum CapsuleType {
  Resource,
  Boost,
  Claw,
  MysteryReward
}
