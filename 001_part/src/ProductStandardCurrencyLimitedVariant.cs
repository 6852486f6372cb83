public enum ProductStandardCurrencyLimitedVariant {
}
