/// <summary>
/// A line within a machine; PrizeLine and LootPrize pair it with MachineType.
/// </summary>
public enum PrizeLineType {
  Line1,
  Line2,
  Line3
}
