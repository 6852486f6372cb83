using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineManager {
  private static CoroutineManager s_instance;

  private CoroutineHost m_runner;
  private Dictionary<KeyValuePair<MonoBehaviour, string>, IEnumerator> m_running = new Dictionary<KeyValuePair<MonoBehaviour, string>, IEnumerator>();

  public static CoroutineManager Instance {
    get {
      if (s_instance == null) {
        s_instance = new CoroutineManager();
      }
      return s_instance;
    }
  }

  // Runs the routine on the manager's own object, so it runs while the host is inactive, and ends it
  // when the host is destroyed or another routine starts under the same host and label.
  public void start_coroutine(MonoBehaviour host, string label, IEnumerator routine) {
    if (m_runner == null) {
      m_runner = new GameObject("CoroutineManager").AddComponent<CoroutineHost>();
    }
    KeyValuePair<MonoBehaviour, string> key = new KeyValuePair<MonoBehaviour, string>(host, label);
    m_running[key] = routine;
    m_runner.StartCoroutine(run_coroutine(key, routine));
  }

  private IEnumerator run_coroutine(KeyValuePair<MonoBehaviour, string> key, IEnumerator routine) {
    IEnumerator current;
    while (key.Key != null && m_running.TryGetValue(key, out current) && current == routine && routine.MoveNext()) {
      yield return routine.Current;
    }
    if (m_running.TryGetValue(key, out current) && current == routine) {
      m_running.Remove(key);
    }
  }
}
