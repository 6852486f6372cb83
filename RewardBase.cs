using System;

public abstract class RewardBase {
  public abstract void activate();

  // The kind is saved so LoadHelper can rebuild it.
  public virtual void save(string save_key) {
    SaveSystem.set_string(save_key + "Type", GetType().Name);
  }

  public virtual void load(string save_key) {
  }
}
