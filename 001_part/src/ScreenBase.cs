using System;

public class ScreenBase : UIBase {
  public static event Action<ScreenBase> on_screen_show_event;
  public static event Action<ScreenBase> on_screen_dismiss_event;

  public void dismiss() { // GAP
  }
}
