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

  // The sale prices are on the shop's premium-currency page.
  public void on_purchase_click() {
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.CurrencyPremium);
    dismiss();
  }
}
