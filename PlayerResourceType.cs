/// <summary>
/// Wallet resource kinds; Invalid marks offer options with nothing pending.
/// </summary>
public enum PlayerResourceType {
  Invalid = -1,
  CurrencyLimited,
  CurrencyPrimary,
  CurrencyPremium,
  XP,
  PrizeWheelSpin
}
