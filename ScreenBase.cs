using System;

// A full-screen page (shop, claws, prize lines...); ScreenManager keeps the shown ones in order.
public class ScreenBase : UIBase {
  public static event Action<ScreenBase> on_screen_show_event;
  public static event Action<ScreenBase> on_screen_dismiss_event;

  public void show() {
    on_show_start();
    gameObject.SetActive(true);
    if (on_screen_show_event != null) {
      on_screen_show_event(this);
    }
  }

  public void dismiss() {
    if (!gameObject.activeSelf) {
      return;
    }
    gameObject.SetActive(false);
    if (on_screen_dismiss_event != null) {
      on_screen_dismiss_event(this);
    }
  }

  public void on_close_click() {
    dismiss();
  }

  protected virtual void on_show_start() {
  }
}
