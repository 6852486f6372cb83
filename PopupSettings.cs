/*
 * The feedback button only raises a static event, and the popup stays open.
 */
using System;

public class PopupSettings : PopupBase {
  public static event Action on_feedback_click_event;

  public void on_feedback_click() {
    if (on_feedback_click_event != null) {
      on_feedback_click_event();
    }
  }
}
