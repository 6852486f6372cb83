public enum PrizeLineType {
}
