using System;

[Serializable]
public class RewardAnyPrize : RewardBase {
  public override void activate() { // GAP
  }
}
