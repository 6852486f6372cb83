public enum FeedPostType {
  MachineComplete
}
