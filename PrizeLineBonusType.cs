/// <summary>
/// Bonus kinds; RegenAmount raises the coins' refill maximum by its fraction.
/// </summary>
public enum PrizeLineBonusType {
  RegenAmount
}
