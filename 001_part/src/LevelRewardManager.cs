using UnityEngine;

public class LevelRewardManager : MonoBehaviourSingleton<LevelRewardManager> {
  private void Awake() {
    Instance = this;
  }

  public void on_setup() { // GAP
  }
}
