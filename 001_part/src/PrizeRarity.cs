public enum PrizeRarity {
}
