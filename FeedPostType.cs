/// <summary>
/// The kinds of feed post; the one member stands for a completed machine.
/// </summary>
public enum FeedPostType {
  MachineComplete
}
