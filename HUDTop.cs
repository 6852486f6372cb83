using System;

// The currency counters at the top; their plus buttons open the shop on that currency.
public class HUDTop : UIBase {
  public static event Action on_add_currency_limited_click_event;
  public static event Action on_add_currency_premium_click_event;

  public void on_add_currency_limited_click() {
    if (on_add_currency_limited_click_event != null) {
      on_add_currency_limited_click_event();
    }
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.CurrencyLimited);
  }

  public void on_add_currency_premium_click() {
    if (on_add_currency_premium_click_event != null) {
      on_add_currency_premium_click_event();
    }
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.CurrencyPremium);
  }
}
