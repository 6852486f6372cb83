/// <summary>
/// The product group a shop screen is showing.
/// </summary>
public enum ShopDisplay {
  Boosts,
  CurrencyLimited,
  CurrencyPremium
}
