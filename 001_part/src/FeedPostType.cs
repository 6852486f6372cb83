public enum FeedPostType {
}
