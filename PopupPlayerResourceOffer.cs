using UnityEngine;

// Reports the result of an offer (offer wall, video): what was earned, or that nothing was.
public class PopupPlayerResourceOffer : PopupBase {
  public class Options {
    public bool success;
    public PlayerResourceType resource_type = PlayerResourceType.Invalid;
    public int amount;
  }

  private const string CANCELLED_SUPPRESSED_SAVE_KEY = "PopupPlayerResourceOffer::CancelledSuppressed::";

  [SerializeField] private UILabel m_label_title;
  [SerializeField] private UILabel m_label_message;

  private Options m_options;

  // Options with no resource type mean nothing is pending.
  public static Options PendingOptions { get; set; }

  public static bool show_if_pending() {
    Options options = PendingOptions;
    if (!show_when_free<PopupPlayerResourceOffer>(options != null && options.resource_type != PlayerResourceType.Invalid)) {
      return false;
    }
    PendingOptions = new Options();
    return true;
  }

  // The player may turn off the reports of offers that earned nothing, per resource.
  public static bool is_cancelled_suppressed(PlayerResourceType type) {
    return SaveSystem.get_bool(CANCELLED_SUPPRESSED_SAVE_KEY + type, false);
  }

  public void on_suppress_click() {
    if (m_options != null && !m_options.success) {
      SaveSystem.set_bool(CANCELLED_SUPPRESSED_SAVE_KEY + m_options.resource_type, true);
    }
    dismiss();
  }

  protected override void on_show_start() {
    base.on_show_start();
    m_options = PendingOptions;
    m_label_title.text = m_options.success ? "Congratulations!" : "No Reward";
    m_label_message.text = m_options.success ? string.Format("You earned {0} {1}!", m_options.amount.ToString("N0"), StringDefinitions.build_description(m_options.resource_type, m_options.amount != 1)) : "The offer was not completed.";
  }
}
