public enum SpriteSwapType {
}
