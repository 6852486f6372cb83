/*
 * Each click handler first raises its static click event, so listeners hear of the click before
 * the action runs. It then opens the shop on boosts, or starts a web redirect to Tapjoy or to the
 * video provider.
 */
using System;

// The buttons along the bottom of the machine view.
public class HUDBottom : UIBase {
  public static event Action on_button_shop_clicked_event;
  public static event Action on_button_free_currency_limited_clicked_event;
  public static event Action on_button_free_currency_premium_clicked_event;

  public void on_button_shop_click() {
    if (on_button_shop_clicked_event != null) {
      on_button_shop_clicked_event();
    }
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.Boosts);
  }

  public void on_button_free_currency_limited_click() {
    if (on_button_free_currency_limited_clicked_event != null) {
      on_button_free_currency_limited_clicked_event();
    }
    // The redirect is given this HUD as its first argument, while the premium button hands over
    // the video reward popup instead.
    MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited);
  }

  public void on_button_free_currency_premium_click() {
    if (on_button_free_currency_premium_clicked_event != null) {
      on_button_free_currency_premium_clicked_event();
    }
    // The watched video's reward is rolled, paid and shown by the video reward popup.
    MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoReward>(), WebRedirectDestination.VideoProvider, WebRedirectSource.FreeCurrencyPremium);
  }
}
