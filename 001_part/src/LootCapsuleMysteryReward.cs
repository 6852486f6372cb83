using System.Collections.Generic;

public class LootCapsuleMysteryReward : LootCapsule {
  private List<RewardBase> m_rewards = new List<RewardBase>();

  public static int NumDeclineVideo { get; private set; }

  public List<RewardBase> Rewards {
    get { return m_rewards; }
  }

  public void decline() { // GAP
  }
}
