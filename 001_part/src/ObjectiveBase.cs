using System;

public abstract class ObjectiveBase {
  public static event Action<ObjectiveBase> on_objective_progress_change_event;

  public event Action<bool> on_objective_completed_event;

  public float Progress { get; protected set; }
  public bool IsSkipping { get; protected set; }
  public string UniqueObjectiveGeneratorID { get; protected set; }

  public virtual bool is_conflicting(ObjectiveType type) { // GAP
    return false;
  }

  public virtual void save(string save_key) { // GAP
  }
}
