/// <summary>
/// Lets an objective test a loot; ObjectiveAcquireLoot compares the loot's UniqueID.
/// </summary>
public interface ILootObjective {
  bool is_target(LootBase loot);
}
