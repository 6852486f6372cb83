using System;

public abstract class ObjectiveBase {
  public static event Action<ObjectiveBase> on_objective_progress_change_event;

  public event Action<bool> on_objective_completed_event;

  public float Progress { get; protected set; }
  public bool IsSkipping { get; protected set; }
  public string UniqueObjectiveGeneratorID { get; protected set; }

  // Kinds whose progress overlaps another kind's override this; a kind alone conflicts with nothing.
  public virtual bool is_conflicting(ObjectiveType type) {
    return false;
  }

  // Completes the objective at once; the completion reports it as skipped.
  public void skip() {
    IsSkipping = true;
    set_progress(1.0f);
  }

  protected void set_progress(float progress) {
    if (Progress >= 1.0f) {
      return;
    }

    Progress = Math.Min(progress, 1.0f);

    if (on_objective_progress_change_event != null) {
      on_objective_progress_change_event(this);
    }

    if (Progress >= 1.0f && on_objective_completed_event != null) {
      on_objective_completed_event(IsSkipping);
    }
  }

  // The kind is saved so LoadHelper can rebuild it.
  public virtual void save(string save_key) {
    SaveSystem.set_string(save_key + "Type", GetType().Name);
    SaveSystem.set_string(save_key + "UniqueObjectiveGeneratorID", UniqueObjectiveGeneratorID);
    SaveSystem.set_float(save_key + "Progress", Progress);
    SaveSystem.set_bool(save_key + "IsSkipping", IsSkipping);
  }

  public virtual void load(string save_key) {
    UniqueObjectiveGeneratorID = SaveSystem.get_string(save_key + "UniqueObjectiveGeneratorID", string.Empty);
    Progress                   = SaveSystem.get_float(save_key + "Progress", 0.0f);
    IsSkipping                 = SaveSystem.get_bool(save_key + "IsSkipping", false);
  }
}
