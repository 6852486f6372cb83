// The value is also the magnet's drop weight (BoostMagnetClaw.get_object_drop_weight).
public enum PrizeRarity {
  Common = 1,
  Uncommon = 2,
  Rare = 3
}
