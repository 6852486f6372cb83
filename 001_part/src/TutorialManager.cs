public class TutorialManager : MonoBehaviourSingleton<TutorialManager> {
  public bool is_any_active() { // GAP
    return false;
  }

  public bool has_completed_tutorial<T>() where T : TutorialBase { // GAP
    return false;
  }

  public bool has_completed_tutorial<T1, T2>() where T1 : TutorialBase where T2 : TutorialBase { // GAP
    return false;
  }

  public void skip_tutorial<T>() where T : TutorialBase { // GAP
  }

  public void show_tutorial<T>() where T : TutorialBase { // GAP
  }

  private void Awake() {
    Instance = this;
  }
}
