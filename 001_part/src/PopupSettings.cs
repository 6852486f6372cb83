using System;

public class PopupSettings : PopupBase {
  public static event Action on_feedback_click_event;
}
