/// <summary>
/// Shows a boost offer for as long as the offer lasts: accepting buys it, declining or letting the
/// time run out expires it.
/// </summary>
public class PopupBoostOffer : PopupBase {
  private const string ACCEPT_SUPPRESSED_SAVE_KEY = "PopupBoostOffer::IsAcceptSuppressed";

  private BoostOffer m_offer;

  // The player asked to buy offers without this popup's confirmation.
  public static bool is_accept_suppressed() {
    return SaveSystem.get_bool(ACCEPT_SUPPRESSED_SAVE_KEY, false);
  }

  public void show(BoostOffer offer) {
    m_offer = offer;
    show();
    GameHelper.wait_to_call(this, dismiss, offer.Duration);
  }

  public void on_purchase_click() {
    m_offer.accept();
  }

  public void on_suppress_click() {
    SaveSystem.set_bool(ACCEPT_SUPPRESSED_SAVE_KEY, true);
    on_purchase_click();
  }

  public void on_decline_click() {
    dismiss();
  }

  protected override void setup_listeners() {
    base.setup_listeners();
    BoostOffer.on_boost_offer_accepted_event += on_boost_offer_accepted_listener;
  }

  protected override void on_dismiss_start() {
    base.on_dismiss_start();

    // Closed without a purchase: the offer expires.
    BoostOffer offer = m_offer;
    m_offer = null;
    if (offer != null) {
      offer.expire();
    }
  }

  private void on_boost_offer_accepted_listener(BoostOffer offer) {
    if (offer != m_offer) {
      return;
    }

    m_offer = null;
    dismiss();
  }
}
