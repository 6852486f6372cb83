using System;
using System.Collections;
using UnityEngine;

// A toast slides in (show tweens), stays for its display time, then slides out (dismiss tweens) and hides.
public class ToastBase : UIBase {
  public static event Action<ToastBase> on_dismiss_tweens_finished_event;

  [SerializeField] private UITweener[] m_show_tweens = new UITweener[0];
  [SerializeField] private UITweener[] m_dismiss_tweens = new UITweener[0];
  [SerializeField] private float m_display_duration = 3f;

  protected float m_remaining_wait;

  protected bool m_showing;

  public virtual void on_click() {
    dismiss();
  }

  public virtual void dismiss() {
    if (!m_showing) {
      return;
    }
    m_showing = false;
    GameHelper.wait_to_call(this, on_dismiss_tweens_finished, play(m_dismiss_tweens));
  }

  protected void play_tweens() {
    m_showing = true;
    gameObject.SetActive(true);
    GameHelper.wait_to_call(this, on_show_tweens_finished, play(m_show_tweens));
  }

  // Counts the display time down, holding while on_wait holds, then dismisses.
  protected IEnumerator waiting_coroutine() {
    while (m_showing && m_remaining_wait > 0f) {
      yield return StartCoroutine(on_wait());
      yield return new WaitForFixedUpdate();
      m_remaining_wait -= Time.deltaTime;
    }
    dismiss();
  }

  protected virtual void on_show_tweens_finished() {
    m_remaining_wait = m_display_duration;
    StartCoroutine(waiting_coroutine());
  }

  protected virtual IEnumerator on_wait() {
    yield break;
  }

  // Subclasses set up their widgets here.
  protected virtual void Awake() {
  }

  private float play(UITweener[] tweens) {
    UIHelper.play_tweens(tweens, true);
    return UIHelper.get_tween_duration(tweens);
  }

  private void on_dismiss_tweens_finished() {
    gameObject.SetActive(false);
    if (on_dismiss_tweens_finished_event != null) {
      on_dismiss_tweens_finished_event(this);
    }
  }
}
