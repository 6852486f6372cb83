using System;

public static class HUDBottom {
  public static event Action on_button_shop_clicked_event;
  public static event Action on_button_free_currency_limited_clicked_event;
  public static event Action on_button_free_currency_premium_clicked_event;
}
