/*
 * Shown once per pending flag while the screen is free; the rate button raises a static event for
 * listeners, then dismisses.
 */
using System;

public class PopupRateUs : PopupBase {
  public static event Action on_rate_us_clicked_event;

  public static bool Pending { get; set; }

  public static bool show_if_pending() {
    if (!show_when_free<PopupRateUs>(Pending)) {
      return false;
    }
    Pending = false;
    return true;
  }

  public void on_rate_click() {
    if (on_rate_us_clicked_event != null) {
      on_rate_us_clicked_event();
    }
    dismiss();
  }
}
