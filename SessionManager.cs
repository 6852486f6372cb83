/*
 * Turns the engine's application pause and quit messages into static events. A hidden listener
 * object is created the first time anything subscribes. Resume reports whether the pause lasted
 * long enough to count as a new session.
 */
using System;
using UnityEngine;

public static class SessionManager {
  // A return after a pause at least this long counts as a new session.
  private const float NEW_SESSION_PAUSE_SECONDS = 1800f;

  private static Action<bool> s_pause_event;
  private static Action<bool> s_resume_event;
  private static Action s_quit_event;
  private static Listener s_listener;

  public static event Action<bool> OnApplicationPauseEvent {
    // Only adding a handler creates the listener; removing one never does.
    add { ensure_listener(); s_pause_event += value; }
    remove { s_pause_event -= value; }
  }

  public static event Action<bool> OnApplicationResumeEvent {
    add { ensure_listener(); s_resume_event += value; }
    remove { s_resume_event -= value; }
  }

  public static event Action OnApplicationQuitEvent {
    add { ensure_listener(); s_quit_event += value; }
    remove { s_quit_event -= value; }
  }

  private static void ensure_listener() {
    // Unity's null check also recreates a listener that has been destroyed.
    if (s_listener == null) {
      s_listener = new GameObject("SessionManager").AddComponent<Listener>();
    }
  }

  // Receives the engine's application messages and passes them on as the events.
  private class Listener : MonoBehaviour {
    private float m_pause_time;
    private bool m_paused;

    private void OnApplicationPause(bool paused) {
      // Repeated messages with the same value are dropped; the first message is ignored too if it
      // is a resume.
      if (paused == m_paused) {
        return;
      }
      m_paused = paused;
      if (paused) {
        m_pause_time = Time.time;
        if (s_pause_event != null) {
          // The pause event is always raised with false.
          s_pause_event(false);
        }
      }
      else if (s_resume_event != null) {
        // For example, a pause at 100 s and a resume at 2000 s gives 1900 s, so the resume is
        // raised with true.
        s_resume_event(Time.time - m_pause_time >= NEW_SESSION_PAUSE_SECONDS);
      }
    }

    private void OnApplicationQuit() {
      if (s_quit_event != null) {
        s_quit_event();
      }
    }
  }
}
