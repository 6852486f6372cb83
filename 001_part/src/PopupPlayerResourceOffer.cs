public class PopupPlayerResourceOffer : PopupBase {
  public class Options {
    public bool success;
    public PlayerResourceType resource_type;
    public int amount;
  }

  public static Options PendingOptions { get; set; }

  public static bool show_if_pending() { // GAP
    return false;
  }

  public static bool is_cancelled_suppressed(PlayerResourceType type) { // GAP
    return false;
  }
}
