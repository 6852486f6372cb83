using System;

public class PopupRateUs : PopupBase {
  public static event Action on_rate_us_clicked_event;

  public static bool Pending { get; set; }

  public static bool show_if_pending() { // GAP
    return false;
  }
}
