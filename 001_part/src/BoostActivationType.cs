public enum BoostActivationType {
  Shop,
  ClawBonus
}
