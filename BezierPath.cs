using System;
using UnityEngine;

public class BezierPath : MonoBehaviour {
  public class Options {
    public Vector3 start;
    public Transform end;
    public bool end_moves;

    public event Action on_finished_event;

    internal void finish() {
      if (on_finished_event != null) {
        on_finished_event();
      }
    }
  }

  [SerializeField] private Transform[] m_points;    // control points, first to last
  [SerializeField] private Transform m_target;      // object moved along the path

  public Transform Target {
    get { return m_target; }
    set { m_target = value; }
  }

  /// <summary>
  /// The point at t (0..1) of the Bezier curve through the control points; with an end given, the
  /// curve runs from start to end instead of the first and last points.
  /// </summary>
  public Vector3 evaluate(float t, Options options, Vector3 end) {
    Vector3[] p = Array.ConvertAll(m_points, point => point.position);
    if (options.end != null) {
      p[0] = options.start;
      p[p.Length - 1] = end;
    }
    for (int n = p.Length - 1; n > 0; n--) {
      for (int i = 0; i < n; i++) {
        p[i] = Vector3.Lerp(p[i], p[i + 1], t);
      }
    }
    return p[0];
  }
}
