/// <summary>
/// Three sources a web redirect can come from, valued 0 to 2 by order.
/// </summary>
public enum WebRedirectSource {
  FreeCurrencyLimited,
  FreeCurrencyPremium,
  CapsuleMysteryReward
}
