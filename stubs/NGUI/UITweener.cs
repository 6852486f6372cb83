// Stand-in for NGUI: UITweener (tweens run over frames and call OnUpdate) and EventDelegate (finish callbacks)
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
  public enum Style { Once, Loop, PingPong }

  public static UITweener current;
  public Style style = Style.Once;
  public float delay;
  public float duration = 1f;
  public List<EventDelegate> onFinished = new List<EventDelegate>();

  private bool m_started;
  private float m_start_time;
  private float m_factor;
  private float m_amount_per_delta = 1f;

  public float amountPerDelta {
    get { return Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(m_amount_per_delta); }
  }

  public float tweenFactor {
    get { return m_factor; }
    set { m_factor = Mathf.Clamp01(value); }
  }

  protected virtual void Start() {
    Update();
  }

  protected virtual void OnDisable() {
    m_started = false;
  }

  private void Update() {
    float delta = Time.deltaTime;
    if (!m_started) {
      delta = 0f;
      m_started = true;
      m_start_time = Time.time + delay;
    }
    if (Time.time < m_start_time) {
      return;
    }
    m_factor += amountPerDelta * delta;
    if (style == Style.Loop && m_factor > 1f) {
      m_factor -= Mathf.Floor(m_factor);
    } else if (style == Style.PingPong && (m_factor > 1f || m_factor < 0f)) {
      m_factor = m_factor > 1f ? 1f - (m_factor - Mathf.Floor(m_factor)) : -m_factor - Mathf.Floor(-m_factor);
      m_amount_per_delta = -m_amount_per_delta;
    }
    if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f)) {
      m_factor = Mathf.Clamp01(m_factor);
      Sample(m_factor, true);
      enabled = false;
      UITweener before = current;
      current = this;
      EventDelegate.Execute(onFinished);
      current = before;
    } else {
      Sample(m_factor, false);
    }
  }

  public void Sample(float factor, bool isFinished) {
    OnUpdate(Mathf.Clamp01(factor), isFinished);
  }

  public void SetOnFinished(EventDelegate.Callback callback) {
    EventDelegate.Set(onFinished, callback);
  }

  public void AddOnFinished(EventDelegate.Callback callback) {
    EventDelegate.Add(onFinished, callback);
  }

  public void Play(bool forward) {
    m_amount_per_delta = forward ? 1f : -1f;
    enabled = true;
    Update();
  }

  public void PlayForward() {
    Play(true);
  }

  public void PlayReverse() {
    Play(false);
  }

  public void ResetToBeginning() {
    m_started = false;
    m_factor = m_amount_per_delta < 0f ? 1f : 0f;
    Sample(m_factor, false);
  }

  protected abstract void OnUpdate(float factor, bool isFinished);
}

public class EventDelegate {
  public delegate void Callback();

  public bool oneShot;
  private readonly Callback m_callback;

  public EventDelegate(Callback callback) {
    m_callback = callback;
  }

  public void Execute() {
    if (m_callback != null) {
      m_callback();
    }
  }

  public static void Execute(List<EventDelegate> list) {
    foreach (EventDelegate d in list.ToArray()) {
      if (d != null) {
        if (d.oneShot) {
          list.Remove(d);
        }
        d.Execute();
      }
    }
  }

  public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
    return Add(list, callback, false);
  }

  public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot) {
    EventDelegate d = new EventDelegate(callback);
    d.oneShot = oneShot;
    list.Add(d);
    return d;
  }

  public static void Set(List<EventDelegate> list, Callback callback) {
    list.Clear();
    Add(list, callback);
  }

  public static bool Remove(List<EventDelegate> list, Callback callback) {
    return list.RemoveAll(d => d.m_callback == callback) > 0;
  }
}
