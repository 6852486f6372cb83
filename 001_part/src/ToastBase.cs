using System;
using System.Collections;

public class ToastBase : UIBase {
  public static event Action<ToastBase> on_dismiss_tweens_finished_event;

  protected float m_remaining_wait;

  public virtual void on_click() { // GAP
  }

  public virtual void dismiss() { // GAP
  }

  protected void play_tweens() { // GAP
  }

  protected IEnumerator waiting_coroutine() { // GAP
    yield break;
  }

  protected virtual void on_show_tweens_finished() { // GAP
  }

  protected virtual IEnumerator on_wait() {
    yield break;
  }

  protected virtual void Awake() { // GAP
  }
}
