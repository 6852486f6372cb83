public class PopupBoostOffer : PopupBase {
  public static bool is_accept_suppressed() { // GAP
    return false;
  }

  public void show(BoostOffer offer) { // GAP
    show();
  }
}
