// Stand-in for the Unity engine: GameObject (components, activation, lookup, SendMessage)
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public sealed class GameObject : Object {
    internal readonly List<Component> m_components = new List<Component>();
    internal bool m_active = true;
    private readonly Transform m_transform;

    public GameObject() : this("New Game Object") {
    }

    public GameObject(string name) {
      this.name = name;
      m_transform = (Transform)add_raw(typeof(Transform));
      Host.s_objects.Add(this);
    }

    public Transform transform {
      get { return m_transform; }
    }

    /// <summary>
    /// Any int is kept, while Unity accepts only layers 0 to 31.
    /// </summary>
    public int layer { get; set; }

    public bool activeSelf {
      get { return m_active; }
    }

    public bool activeInHierarchy {
      get { return !m_destroyed && m_active && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) {
      if (m_active == value) {
        return;
      }
      bool was = activeInHierarchy;
      m_active = value;
      Host.on_hierarchy_changed(this, was);
    }

    internal Component add_raw(Type type) {
      Component c = (Component)Activator.CreateInstance(type, true);
      c.m_game_object = this;
      m_components.Add(c);
      return c;
    }

    public T AddComponent<T>() where T : Component {
      return (T)AddComponent(typeof(T));
    }

    public Component AddComponent(Type type) {
      foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true)) {
        foreach (Type required in req.m_types) {
          if (GetComponent(required) == null) {
            AddComponent(required);
          }
        }
      }
      Component c = add_raw(type);
      if (c is Behaviour && activeInHierarchy) {
        Host.awake(c as Behaviour);
      }
      return c;
    }

    public Component GetComponent(Type type) {
      foreach (Component c in m_components) {
        if (type.IsInstanceOfType(c) && !c.m_destroyed) {
          return c;
        }
      }
      return null;
    }

    public T GetComponent<T>() {
      object c = GetComponent(typeof(T));
      return c == null ? default(T) : (T)c;
    }

    public T[] GetComponents<T>() {
      List<T> found = new List<T>();
      collect(this, found, false, true);
      return found.ToArray();
    }

    public T GetComponentInChildren<T>() {
      return GetComponentInChildren<T>(false);
    }

    public T GetComponentInChildren<T>(bool includeInactive) {
      T[] found = GetComponentsInChildren<T>(includeInactive);
      return found.Length > 0 ? found[0] : default(T);
    }

    public T[] GetComponentsInChildren<T>() {
      return GetComponentsInChildren<T>(false);
    }

    public T[] GetComponentsInChildren<T>(bool includeInactive) {
      List<T> found = new List<T>();
      collect(this, found, true, includeInactive);
      return found.ToArray();
    }

    private static void collect<T>(GameObject go, List<T> found, bool children, bool include_inactive) {
      if (!include_inactive && !go.activeInHierarchy) {
        return;
      }
      foreach (Component c in go.m_components) {
        if (c is T && !c.m_destroyed) {
          found.Add((T)(object)c);
        }
      }
      if (children) {
        foreach (Transform child in go.m_transform.m_children.ToArray()) {
          collect(child.gameObject, found, true, include_inactive);
        }
      }
    }

    public void SendMessage(string methodName) {
      SendMessage(methodName, null);
    }

    public void SendMessage(string methodName, object value) {
      if (activeInHierarchy && Host.send_message(this, methodName, value, false) == 0) {
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
      }
    }

    public static GameObject Find(string name) {
      return Host.find(name, false);
    }
  }
}
