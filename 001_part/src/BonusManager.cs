using UnityEngine;

public class BonusManager : MonoBehaviourSingleton<BonusManager> {
  private void Awake() {
    Instance = this;
  }

  public float get_prize_line_bonus_float_value(PrizeLineBonusType type) { // GAP
    return 0.0f;
  }

  public void on_setup() { // GAP
  }
}
