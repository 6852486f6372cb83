/*
 * On acquisition activates its serialized resource reward, which AcquisitionReward also exposes.
 */
using UnityEngine;

public class LootPrizeWheelResource : LootBase {
  [SerializeField]
  private RewardResource m_acquisition_reward;

  public RewardResource AcquisitionReward {
    get { return m_acquisition_reward; }
  }

  protected override void grant() {
    m_acquisition_reward.activate();
  }
}
