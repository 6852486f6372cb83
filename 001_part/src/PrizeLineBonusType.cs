public enum PrizeLineBonusType {
  RegenAmount
}
