using System;

public abstract class RewardGeneratorBase : IUtilityObject {
  public float Utility { get; protected set; }

  public virtual RewardBase generate(float difficulty) { // GAP
    return null;
  }
}
