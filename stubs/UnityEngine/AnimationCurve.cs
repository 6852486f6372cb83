// Stand-in for the Unity engine: AnimationCurve (keys joined by straight lines, held at the end values outside them)
using System;

namespace UnityEngine {
  [Serializable]
  public struct Keyframe {
    public float time;
    public float value;

    public Keyframe(float time, float value) {
      this.time = time;
      this.value = value;
    }
  }

  [Serializable]
  public class AnimationCurve {
    public Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) {
      this.keys = keys;
    }

    public float Evaluate(float time) {
      for (int i = 1; i < keys.Length; i++) {
        if (time < keys[i].time) {
          Keyframe a = keys[i - 1];
          return time <= a.time ? a.value : a.value + (keys[i].value - a.value) * (time - a.time) / (keys[i].time - a.time);
        }
      }
      return keys.Length > 0 ? keys[keys.Length - 1].value : 0f;
    }
  }
}
