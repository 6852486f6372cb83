public class PopupSaleCurrencyPremium : PopupBase {
  public static bool Pending { get; set; }

  // Only offered while the sale it announces is running.
  public static bool show_if_pending() {
    if (!show_when_free<PopupSaleCurrencyPremium>(Pending && IAPHelper.IsSaleActive)) {
      return false;
    }
    Pending = false;
    return true;
  }
}
