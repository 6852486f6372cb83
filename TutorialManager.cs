/*
 * Shows tutorial steps kept under one root and records each finished step as a saved flag keyed by
 * its class name. The flag is set by skip_tutorial, or when a step is dismissed, which Awake
 * subscribes to. show_tutorial does nothing once the flag is set.
 */
using UnityEngine;

// Shows each tutorial step once; completed (or skipped) steps are kept in the save.
public class TutorialManager : MonoBehaviourSingleton<TutorialManager> {
  [SerializeField] private Transform m_tutorials_root;

  private const string COMPLETED_SAVE_KEY = "TutorialManager::Completed::";

  public bool is_any_active() {
    // Inactive children are searched too, so each step's own active flag decides the answer.
    foreach (TutorialBase tutorial in m_tutorials_root.GetComponentsInChildren<TutorialBase>(true)) {
      if (tutorial.gameObject.activeSelf) {
        return true;
      }
    }
    return false;
  }

  public bool has_completed_tutorial<T>() where T : TutorialBase {
    // The key looks like "TutorialManager::Completed::TutorialJoystick00"; a flag that was never
    // saved reads as false.
    return SaveSystem.get_bool(COMPLETED_SAVE_KEY + typeof(T).Name, false);
  }

  public bool has_completed_tutorial<T1, T2>() where T1 : TutorialBase where T2 : TutorialBase {
    return has_completed_tutorial<T1>() || has_completed_tutorial<T2>();
  }

  public void skip_tutorial<T>() where T : TutorialBase {
    SaveSystem.set_bool(COMPLETED_SAVE_KEY + typeof(T).Name, true);
  }

  public void show_tutorial<T>() where T : TutorialBase {
    if (!has_completed_tutorial<T>()) {
      m_tutorials_root.GetComponentInChildren<T>(true).show();
    }
  }

  private void on_tutorial_dismiss_listener(TutorialBase tutorial) {
    // GetType gives the runtime class, so this key matches has_completed_tutorial<T> only when T
    // is that exact class.
    SaveSystem.set_bool(COMPLETED_SAVE_KEY + tutorial.GetType().Name, true);
  }

  private void Awake() {
    Instance = this;
    TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
  }

  private void Start() {
    TutorialBoosts00.register();
    TutorialBoosts01.register();
    TutorialBoosts02.register();
    TutorialBoosts03.register();
    TutorialBoosts04.register();
  }
}
