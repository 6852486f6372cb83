// Stand-in for NGUI: UITweener (tweens run over frames and call OnUpdate with the factor through animationCurve)
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
  /// <summary>
  /// This stub has no PingPong style, which NGUI's UITweener also offers.
  /// </summary>
  public enum Style { Once, Loop }

  public Style style = Style.Once;
  public float delay;
  public float duration = 1f;
  public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

  private bool m_started;
  private float m_start_time;
  private float m_factor;
  private float m_amount_per_delta = 1f;

  public float amountPerDelta {
    get { return Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(m_amount_per_delta); }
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
    }
    if (style == Style.Once && (duration == 0f || m_factor > 1f || m_factor < 0f)) {
      m_factor = Mathf.Clamp01(m_factor);
      Sample(m_factor, true);
      // Finishing only disables the tween here; NGUI's UITweener would also fire its onFinished
      // callbacks.
      enabled = false;
    } else {
      Sample(m_factor, false);
    }
  }

  public void Sample(float factor, bool isFinished) {
    OnUpdate(animationCurve.Evaluate(Mathf.Clamp01(factor)), isFinished);
  }

  public void Play(bool forward) {
    m_amount_per_delta = forward ? 1f : -1f;
    enabled = true;
    Update();
  }

  public void PlayForward() {
    Play(true);
  }

  protected abstract void OnUpdate(float factor, bool isFinished);
}
