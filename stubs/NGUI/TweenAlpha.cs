// Stand-in for NGUI: TweenAlpha (fades the widget on its object, or else the first one below it, between two alpha values)
using UnityEngine;

public class TweenAlpha : UITweener {
  public float from = 1f;
  public float to = 1f;

  private UIWidget Widget {
    get { return GetComponent<UIWidget>() ?? GetComponentInChildren<UIWidget>(true); }
  }

  public float value {
    get {
      UIWidget widget = Widget;
      return widget != null ? widget.alpha : 1f;
    }
    set {
      UIWidget widget = Widget;
      if (widget != null) {
        widget.alpha = value;
      }
    }
  }

  protected override void OnUpdate(float factor, bool isFinished) {
    value = Mathf.Lerp(from, to, factor);
  }
}
