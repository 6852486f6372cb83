// Offers to share the completed machine on the player's feed.
public class PopupFacebookShare : PopupBase {
  public class Options {
    public Machine machine_complete;
  }

  private Options m_options;

  public static Options PendingOptions { get; set; }

  public static bool show_if_pending() {
    Options options = PendingOptions;
    // Needs a completed machine and a logged-in Facebook session; afterwards PendingOptions
    // becomes empty Options, which fail this same check, rather than null.
    if (!show_when_free<PopupFacebookShare>(options != null && options.machine_complete != null && MonoBehaviourSingleton<GCFacebookManager>.Instance.IsLoggedIn)) {
      return false;
    }
    PendingOptions = new Options();
    return true;
  }

  public void on_share_click() {
    Machine machine = m_options.machine_complete;
    MonoBehaviourSingleton<SocialManager>.Instance.post_to_feed(string.Format(SocialManager.PICTURE_NAME_MACHINE_COMPLETE, machine.MachineType), machine.DisplayName + " Complete!", string.Format("I completed the {0} machine!", machine.DisplayName), FeedPostType.MachineComplete);
    dismiss();
  }

  /// <summary>
  /// This runs inside show(), before show_if_pending resets PendingOptions, so m_options keeps the
  /// machine that was pending.
  /// </summary>
  protected override void on_show_start() {
    base.on_show_start();
    m_options = PendingOptions;
  }
}
