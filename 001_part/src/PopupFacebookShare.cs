public class PopupFacebookShare : PopupBase {
  public class Options {
    public Machine machine_complete;
  }

  public static Options PendingOptions { get; set; }

  public static bool show_if_pending() { // GAP
    return false;
  }
}
