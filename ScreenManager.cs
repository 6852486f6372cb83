/*
 * Tracks which screens are shown by listening to the static show and dismiss events of every
 * screen, and finds screens under a root object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenManager : MonoBehaviourSingleton<ScreenManager> {
  [SerializeField] private Transform m_screens_root;

  // Shown screens, the latest last.
  private readonly List<ScreenBase> m_screen_stack = new List<ScreenBase>();

  public ScreenBase get_top_screen() {
    return m_screen_stack.Count > 0 ? m_screen_stack[m_screen_stack.Count - 1] : null;
  }

  public bool is_any_active() {
    return m_screen_stack.Count > 0;
  }

  public bool is_active<T>() where T : ScreenBase {
    // True when any shown screen is of type T or derives from it.
    return m_screen_stack.Exists(x => x is T);
  }

  public T get<T>() where T : ScreenBase {
    // Includes inactive screens and returns the first match found under the root.
    return m_screens_root.GetComponentInChildren<T>(true);
  }

  private void on_screen_show_listener(ScreenBase screen) {
    // Removing before adding moves a reshown screen to the top and never lists it twice.
    m_screen_stack.Remove(screen);
    m_screen_stack.Add(screen);
  }

  private void on_screen_dismiss_listener(ScreenBase screen) {
    m_screen_stack.Remove(screen);
  }

  private void Awake() {
    Instance = this;
    ScreenBase.on_screen_show_event += on_screen_show_listener;
    ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
  }
}
