/// <summary>
/// Builds display text: a progress line for loot objectives, such as "Acquire 5 Bear (2/5)", and
/// resource names taken from two arrays indexed by the enum's numeric value. Other objectives and
/// the Invalid type give an empty string.
/// </summary>
public class StringDefinitions {
  private static readonly string[] RESOURCE_NAMES  = { "Coin", "Ticket", "Gem", "XP", "Spin" };
  private static readonly string[] RESOURCE_PLURAL = { "Coins", "Tickets", "Gems", "XP", "Spins" };

  public static string build_description(ObjectiveBase objective) {
    ObjectiveAcquireLoot acquire_loot = objective as ObjectiveAcquireLoot;
    if (acquire_loot == null) {
      return string.Empty;
    }
    LootBase loot = GameHelper.get_loot(acquire_loot.TargetLootID);
    LootPrize prize = loot as LootPrize;
    string name = prize != null ? prize.ObjectName : acquire_loot.TargetLootID;
    return string.Format("Acquire {0} {1} ({2}/{0})", acquire_loot.Amount, name, acquire_loot.Count);
  }

  public static string build_description(PlayerResourceType type, bool plural) {
    if (type == PlayerResourceType.Invalid) {
      return string.Empty;
    }
    return (plural ? RESOURCE_PLURAL : RESOURCE_NAMES)[(int)type];
  }
}
