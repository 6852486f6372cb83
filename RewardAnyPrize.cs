using System;

[Serializable]
public class RewardAnyPrize : RewardBase {
  // One of the current machine's prizes, picked as the machine picks them.
  public override void activate() {
    MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize().acquire(AcquisitionType.MissionReward);
  }
}
