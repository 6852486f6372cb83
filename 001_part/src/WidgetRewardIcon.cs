using UnityEngine;

public class WidgetRewardIcon : MonoBehaviour {
  public class Options {
    public RewardBase reward;
    public bool verbose;
    public UILabel label;
  }

  public void popuplate(Options options) { // GAP
  }
}
