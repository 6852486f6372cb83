using System;

public class RewardResource : RewardBase {
  public PlayerResourceType ResourceType { get; private set; }
  public int Amount { get; private set; }
}
