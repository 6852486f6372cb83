// Stand-in for the Unity engine: Object (names, destroy, instantiate, find, Unity's null for destroyed objects)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
  public class Object {
    internal bool m_destroyed;
    private string m_name = "";

    public virtual string name {
      get { return m_name; }
      set { m_name = value; }
    }

    public static bool operator ==(Object a, Object b) {
      bool a_null = ReferenceEquals(a, null) || a.m_destroyed;
      bool b_null = ReferenceEquals(b, null) || b.m_destroyed;
      return a_null || b_null ? a_null && b_null : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) {
      return !(a == b);
    }

    public static implicit operator bool(Object o) {
      return o != null;
    }

    public override bool Equals(object other) {
      return other == null ? m_destroyed : ReferenceEquals(this, other);
    }

    public override int GetHashCode() {
      return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    }

    public override string ToString() {
      return name + " (" + GetType().FullName + ")";
    }

    public static void Destroy(Object obj) {
      Destroy(obj, 0f);
    }

    public static void Destroy(Object obj, float t) {
      if (!ReferenceEquals(obj, null)) {
        Host.s_destroy_queue.Add(new KeyValuePair<Object, double>(obj, Host.s_time + t));
      }
    }

    public static void DontDestroyOnLoad(Object target) {
    }

    public static T Instantiate<T>(T original) where T : Object {
      return (T)Instantiate((Object)original);
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
      Object clone = Instantiate(original);
      Component c = clone as Component;
      Transform t = c != null ? c.transform : (clone is GameObject ? ((GameObject)clone).transform : null);
      if (t != null) {
        t.position = position;
        t.rotation = rotation;
      }
      return clone;
    }

    public static Object Instantiate(Object original) {
      if (original == null) {
        throw new ArgumentException("The Object you want to instantiate is null.");
      }
      GameObject source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
      if (source == null) {
        Object copy = (Object)original.MemberwiseClone();
        copy.name = original.name + "(Clone)";
        return copy;
      }
      Dictionary<Object, Object> map = new Dictionary<Object, Object>();
      List<Component> sources = new List<Component>();
      GameObject root = clone_tree(source, null, map, sources);
      root.name = source.name + "(Clone)";
      foreach (Component c in sources) {
        copy_serialized(c, map[c], map);
      }
      Host.activate(root);
      return map[original];
    }

    private static GameObject clone_tree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> sources) {
      GameObject go = new GameObject(source.name);
      go.layer = source.layer;
      go.m_active = source.activeSelf;
      go.transform.attach(parent);
      go.transform.localPosition = source.transform.localPosition;
      go.transform.localRotation = source.transform.localRotation;
      map[source] = go;
      map[source.transform] = go.transform;
      foreach (Component c in source.m_components) {
        if (c is Transform) {
          continue;
        }
        Component copy = go.add_raw(c.GetType());
        if (c is Behaviour) {
          ((Behaviour)copy).m_behaviour_enabled = ((Behaviour)c).m_behaviour_enabled;
        }
        map[c] = copy;
        sources.Add(c);
      }
      foreach (Transform child in source.transform.m_children) {
        clone_tree(child.gameObject, go.transform, map, sources);
      }
      return go;
    }

    internal static readonly HashSet<Type> s_engine_bases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };
    private static readonly object s_skip = new object();

    internal static IEnumerable<FieldInfo> serialized_fields(Type type) {
      for (Type t = type; t != null && !s_engine_bases.Contains(t); t = t.BaseType) {
        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (!f.IsInitOnly && f.GetCustomAttribute<NonSerializedAttribute>() == null && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) {
            yield return f;
          }
        }
      }
    }

    internal static bool is_serializable_class(Type t) {
      return t.GetCustomAttribute<SerializableAttribute>() != null && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
    }

    private static void copy_serialized(object source, object target, Dictionary<Object, Object> map) {
      foreach (FieldInfo f in serialized_fields(source.GetType())) {
        object value = clone_value(f.GetValue(source), map);
        if (value != s_skip) {
          f.SetValue(target, value);
        }
      }
    }

    private static object clone_value(object v, Dictionary<Object, Object> map) {
      if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) {
        return v;
      }
      if (v is Object) {
        Object mapped;
        return map.TryGetValue((Object)v, out mapped) ? mapped : v;
      }
      Type t = v.GetType();
      if (t.IsArray) {
        Array source = (Array)v;
        Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
        for (int i = 0; i < source.Length; i++) {
          copy.SetValue(clone_value(source.GetValue(i), map), i);
        }
        return copy;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        IList copy = (IList)Activator.CreateInstance(t);
        foreach (object item in (IList)v) {
          copy.Add(clone_value(item, map));
        }
        return copy;
      }
      if (t.IsValueType) {
        return v;
      }
      if (is_serializable_class(t)) {
        object copy = SceneLoader.create(t);
        copy_serialized(v, copy, map);
        return copy;
      }
      return s_skip;
    }

    public static T FindObjectOfType<T>() where T : Object {
      return (T)FindObjectOfType(typeof(T));
    }

    public static Object FindObjectOfType(Type type) {
      Object[] found = FindObjectsOfType(type);
      return found.Length > 0 ? found[0] : null;
    }

    public static Object[] FindObjectsOfType(Type type) {
      List<Object> found = new List<Object>();
      foreach (GameObject go in Host.all(false)) {
        if (type.IsInstanceOfType(go)) {
          found.Add(go);
        }
        foreach (Component c in go.m_components) {
          if (type.IsInstanceOfType(c) && !c.m_destroyed) {
            found.Add(c);
          }
        }
      }
      return found.ToArray();
    }
  }
}
