using System;
using UnityEngine;

public class BezierPath : MonoBehaviour {
  public class Options {
    public Vector3 start;
    public Transform end;
    public bool end_moves;

    public event Action on_finished_event;
  }

  public Transform Target { get; set; }
}
