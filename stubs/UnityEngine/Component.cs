// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (coroutines)
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine {
  public class Component : Object {
    internal GameObject m_game_object;

    public override string name {
      get { return m_game_object != null ? m_game_object.name : ""; }
      set { m_game_object.name = value; }
    }

    public GameObject gameObject {
      get { return m_game_object; }
    }

    public Transform transform {
      get { return m_game_object.transform; }
    }

    public Component GetComponent(Type type) {
      return m_game_object.GetComponent(type);
    }

    public T GetComponent<T>() {
      return m_game_object.GetComponent<T>();
    }

    public T[] GetComponents<T>() {
      return m_game_object.GetComponents<T>();
    }

    public T GetComponentInChildren<T>() {
      return m_game_object.GetComponentInChildren<T>();
    }

    public T GetComponentInChildren<T>(bool includeInactive) {
      return m_game_object.GetComponentInChildren<T>(includeInactive);
    }

    public T[] GetComponentsInChildren<T>() {
      return m_game_object.GetComponentsInChildren<T>();
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      return m_game_object.GetComponentsInChildren<T>(includeInactive);
    }

    public void SendMessage(string methodName) {
      m_game_object.SendMessage(methodName);
    }

    public void SendMessage(string methodName, object value) {
      m_game_object.SendMessage(methodName, value);
    }
  }

  public class Behaviour : Component {
    internal bool m_behaviour_enabled = true;
    internal bool m_awoken;
    internal bool m_enable_sent;
    internal bool m_start_called;

    public bool enabled {
      get { return m_behaviour_enabled; }
      set {
        if (m_behaviour_enabled != value) {
          m_behaviour_enabled = value;
          Host.refresh(this);
        }
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    public Coroutine StartCoroutine(IEnumerator routine) {
      return start_coroutine(routine, null);
    }

    public Coroutine StartCoroutine(string methodName) {
      return StartCoroutine(methodName, null);
    }

    public Coroutine StartCoroutine(string methodName, object value) {
      MethodInfo m = Host.find_method(GetType(), methodName, value == null ? 0 : 1) ?? Host.find_method(GetType(), methodName, 1);
      if (m == null) {
        Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
        return null;
      }
      object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
      return start_coroutine((IEnumerator)m.Invoke(this, args), methodName);
    }

    private Coroutine start_coroutine(IEnumerator routine, string method_name) {
      if (routine == null) {
        return null;
      }
      if (!gameObject.activeInHierarchy) {
        Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
        return null;
      }
      Coroutine co = new Coroutine(this, routine, method_name);
      Host.s_coroutines.Add(co);
      co.resume();
      return co;
    }

    public void StopCoroutine(string methodName) {
      Host.stop_coroutines(this, co => co.m_method_name == methodName);
    }

    public void StopCoroutine(IEnumerator routine) {
      Host.stop_coroutines(this, co => co.m_routine == routine);
    }

    public void StopCoroutine(Coroutine routine) {
      Host.stop_coroutines(this, co => co == routine);
    }

    public void StopAllCoroutines() {
      Host.stop_coroutines(this, co => true);
    }
  }
}
