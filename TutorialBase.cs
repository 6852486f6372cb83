using System;

// One step of a tutorial; TutorialManager shows it once and records it as completed when it is dismissed.
public class TutorialBase : UIBase {
  public static event Action<TutorialBase> on_tutorial_dismiss_event;

  // Whether a popup or tutorial (or, when asked, a screen) is up.
  protected static bool is_ui_busy(bool include_screens) {
    return MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() || (include_screens && MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active());
  }

  public void show() {
    gameObject.SetActive(true);
    on_show_start();
  }

  public void dismiss() {
    if (!gameObject.activeSelf) {
      return;
    }
    on_dismiss_start();
    gameObject.SetActive(false);
    if (on_tutorial_dismiss_event != null) {
      on_tutorial_dismiss_event(this);
    }
  }

  public void on_click() {
    dismiss();
  }

  protected virtual void on_show_start() {
  }

  protected virtual void on_dismiss_start() {
  }
}
