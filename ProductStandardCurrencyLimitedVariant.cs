/// <summary>
/// Numbered variants of the limited-currency shop product, with Invalid listed first.
/// </summary>
public enum ProductStandardCurrencyLimitedVariant {
  Invalid,
  One,
  Two,
  Three
}
