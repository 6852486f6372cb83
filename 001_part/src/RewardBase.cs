using System;

public abstract class RewardBase {
  public virtual void activate() { // GAP
  }

  public virtual void save(string save_key) { // GAP
  }
}
