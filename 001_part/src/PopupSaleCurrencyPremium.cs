public class PopupSaleCurrencyPremium : PopupBase {
  public static bool Pending { get; set; }

  public static bool show_if_pending() { // GAP
    return false;
  }
}
