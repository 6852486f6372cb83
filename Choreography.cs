using System.Collections;
using UnityEngine;

public class Choreography : MonoBehaviour {
  public class Options {
    public BezierPath.Options bezier_options;
  }

  [SerializeField] private BezierPath m_bezier_path;
  [SerializeField] private float m_duration = 1f;   // seconds along the path

  public BezierPath BezierPath {
    get { return m_bezier_path; }
    set { m_bezier_path = value; }
  }

  public void play(BezierPath.Options options) {
    StartCoroutine(play_coroutine(m_bezier_path, options));
  }

  public void play(Options options) {
    play(options.bezier_options);
  }

  /// <summary>
  /// Moves the path's target from start to end over the duration on the game clock, then raises
  /// the options' finished event.
  /// </summary>
  IEnumerator play_coroutine(BezierPath path, BezierPath.Options options) {
    Vector3 end = options.end != null ? options.end.position : Vector3.zero;
    for (float time = 0.0f; ; time += Time.deltaTime) {
      float t = m_duration > 0.0f ? Mathf.Clamp01(time / m_duration) : 1.0f;
      if (options.end != null && options.end_moves) {
        end = options.end.position;
      }
      path.Target.position = path.evaluate(t, options, end);
      if (t >= 1.0f) {
        break;
      }
      yield return null;
    }
    options.finish();
  }
}
