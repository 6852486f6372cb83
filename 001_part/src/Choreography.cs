using UnityEngine;

public class Choreography : MonoBehaviour {
  public class Options {
    public BezierPath.Options bezier_options;
  }

  [SerializeField] private BezierPath m_bezier_path;

  public BezierPath BezierPath {
    get { return m_bezier_path; }
    set { m_bezier_path = value; }
  }

  public void play(BezierPath.Options options) { // GAP
  }

  public void play(Options options) { // GAP
  }
}
