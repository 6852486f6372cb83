using System;

public class RewardLoot : RewardBase {
  public string LootID { get; private set; }
}
