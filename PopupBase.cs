using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupBase : UIBase {
  public static event Action<PopupBase> on_popup_show_event;
  public static event Action<PopupBase> on_popup_dismiss_event;

  [SerializeField] protected UITweener[] m_show_tweens = new UITweener[0];
  [SerializeField] protected UITweener[] m_dismiss_tweens = new UITweener[0];

  private bool m_listeners_setup;
  // Each requester that turned input off must turn it back on before the popup takes input again.
  private readonly HashSet<MonoBehaviour> m_input_disablers = new HashSet<MonoBehaviour>();

  public bool IsShowing { get; private set; }

  private bool IsInputEnabled {
    get { return m_input_disablers.Count == 0; }
  }

  public void show() {
    if (!m_listeners_setup) {
      m_listeners_setup = true;
      setup_listeners();
    }
    IsShowing = true;
    gameObject.SetActive(true);
    if (on_popup_show_event != null) {
      on_popup_show_event(this);
    }
    UIHelper.play_tweens(m_show_tweens, true);
    on_show_start();
  }

  // The dismiss tweens play out before the popup is hidden and leaves the stack.
  public void dismiss() {
    if (!IsShowing) {
      return;
    }
    IsShowing = false;
    on_dismiss_start();
    float duration = UIHelper.get_tween_duration(m_dismiss_tweens);
    if (duration > 0f && gameObject.activeInHierarchy) {
      UIHelper.play_tweens(m_dismiss_tweens, true);
      GameHelper.wait_to_call(this, on_dismiss_finished, duration);
    } else {
      on_dismiss_finished();
    }
  }

  public void enable_input(MonoBehaviour requester) {
    m_input_disablers.Remove(requester);
    refresh_buttons();
  }

  public void disable_input(MonoBehaviour requester) {
    m_input_disablers.Add(requester);
    refresh_buttons();
  }

  // Going back dismisses the popup, unless its input is off (it is busy and refuses).
  public virtual bool navigate_backwards() {
    if (!IsInputEnabled) {
      return false;
    }
    dismiss();
    return true;
  }

  // A close button goes back as the back key does.
  public void on_close_click() {
    navigate_backwards();
  }

  // Shows the cached popup of type T when it is pending and no popup or tutorial is up.
  protected static bool show_when_free<T>(bool pending) where T : PopupBase {
    if (!pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active()) {
      return false;
    }
    MonoBehaviourSingleton<PopupManager>.Instance.get<T>().show();
    return true;
  }

  protected virtual void on_show_start() {
  }

  protected virtual void on_dismiss_start() {
  }

  protected virtual void setup_listeners() {
  }

  private void on_dismiss_finished() {
    if (IsShowing) {
      return;
    }
    gameObject.SetActive(false);
    if (on_popup_dismiss_event != null) {
      on_popup_dismiss_event(this);
    }
  }

  private void refresh_buttons() {
    foreach (UIButton button in GetComponentsInChildren<UIButton>(true)) {
      button.isEnabled = IsInputEnabled;
    }
  }
}
