using System;

public static class LoadHelper {
  public static ObjectiveBase load_objective(string save_key) { // GAP
    return null;
  }

  public static RewardBase load_reward(string save_key) { // GAP
    return null;
  }
}
