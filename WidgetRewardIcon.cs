using UnityEngine;

// Shows a reward: its description goes to the given label.
public class WidgetRewardIcon : MonoBehaviour {
  public class Options {
    public RewardBase reward;
    public bool verbose;
    public UILabel label;
  }

  public void popuplate(Options options) {
    if (options.label != null && options.reward != null) {
      options.label.text = options.reward.ToString();
    }
  }
}
