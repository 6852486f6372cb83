using System;

public class TutorialBase : UIBase {
  public static event Action<TutorialBase> on_tutorial_dismiss_event;

  protected static bool is_ui_busy(bool flag) { // GAP
    return false;
  }

  public void dismiss() { // GAP
  }

  protected virtual void on_show_start() {
  }

  protected virtual void on_dismiss_start() {
  }
}
