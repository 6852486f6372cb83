using System;

public static class HUDTop {
  public static event Action on_add_currency_limited_click_event;
  public static event Action on_add_currency_premium_click_event;
}
