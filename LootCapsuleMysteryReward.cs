using System.Collections.Generic;

public class LootCapsuleMysteryReward : LootCapsule {
  private const string NUM_DECLINE_VIDEO_SAVE_KEY = "LootCapsuleMysteryReward::NumDeclineVideo";

  private List<RewardBase> m_rewards = new List<RewardBase>();

  /// <summary>
  /// Rewards declined so far; each one pushes the next mystery capsule further out (SpawnLogic).
  /// </summary>
  public static int NumDeclineVideo {
    get { return SaveSystem.get_int(NUM_DECLINE_VIDEO_SAVE_KEY, 0); }
    private set { SaveSystem.set_int(NUM_DECLINE_VIDEO_SAVE_KEY, value); }
  }

  public List<RewardBase> Rewards {
    get { return m_rewards; }
  }

  public void decline() {
    m_rewards.Clear();
    NumDeclineVideo++;
  }

  /// <summary>
  /// The capsule's reward comes from one of its reward generators, picked by utility; the popup
  /// queued on acquisition offers it. Resources it gives count as a mystery reward.
  /// </summary>
  protected override void grant() {
    m_rewards.Clear();

    List<RewardGeneratorBase> generators = new List<RewardGeneratorBase>();
    foreach (RewardGeneratorBaseComponent component in GetComponentsInChildren<RewardGeneratorBaseComponent>(true)) {
      generators.Add(component.Generator);

      if (component.Generator is RewardResourceGenerator) {
        ((RewardResourceGenerator)component.Generator).Source = PlayerResourceSource.MysteryReward;
      }
    }

    RewardGeneratorBase generator = UtilityHelper.get_random_object(generators);
    RewardBase reward = generator == null ? null : generator.generate(1.0f);

    if (reward != null) {
      m_rewards.Add(reward);
    }
  }
}
