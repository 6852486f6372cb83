using System;
using UnityEngine;

public class PopupBase : UIBase {
  public static event Action<PopupBase> on_popup_show_event;
  public static event Action<PopupBase> on_popup_dismiss_event;

  [SerializeField] protected UITweener[] m_show_tweens = new UITweener[0];

  private bool m_listeners_setup;

  public bool IsShowing { get; private set; }

  public void show() { // GAP
    if (!m_listeners_setup) {
      m_listeners_setup = true;
      setup_listeners();
    }
    IsShowing = true;
    gameObject.SetActive(true);
    if (on_popup_show_event != null) {
      on_popup_show_event(this);
    }
    on_show_start();
  }

  public void dismiss() { // GAP
    if (!IsShowing) {
      return;
    }
    IsShowing = false;
    on_dismiss_start();
    gameObject.SetActive(false);
    if (on_popup_dismiss_event != null) {
      on_popup_dismiss_event(this);
    }
  }

  public void enable_input(MonoBehaviour requester) { // GAP
  }

  public void disable_input(MonoBehaviour requester) { // GAP
  }

  public virtual bool navigate_backwards() { // GAP
    if (!IsShowing) {
      return false;
    }
    dismiss();
    return true;
  }

  protected virtual void on_show_start() {
  }

  protected virtual void on_dismiss_start() {
  }

  protected virtual void setup_listeners() {
  }
}
