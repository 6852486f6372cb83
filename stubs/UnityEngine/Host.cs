// Stand-in for the Unity engine: the player loop the host drives (frames on a simulated clock, messages, coroutines, input)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {
  public static class Host {
    public static float FixedStep = 1f / 30f;

    internal static readonly List<GameObject> s_objects = new List<GameObject>();
    internal static readonly List<KeyValuePair<Object, double>> s_destroy_queue = new List<KeyValuePair<Object, double>>();
    internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
    internal static double s_time;
    internal static float s_delta;
    internal static int s_frame;
    internal static int s_tick;
    private static bool s_quit_sent;
    private static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

    /// <summary>
    /// Every object is dropped without OnDisable or OnDestroy and every coroutine stops silently,
    /// whereas Unity sends those messages when it destroys a scene's objects.
    /// </summary>
    public static void reset() {
      foreach (GameObject go in s_objects) {
        go.m_destroyed = true;
        go.m_components.ForEach(c => c.m_destroyed = true);
      }
      s_objects.Clear();
      s_destroy_queue.Clear();
      s_coroutines.ForEach(co => co.stop());
      s_coroutines.Clear();
      s_time = 0;
      s_delta = 0f;
      s_frame = 0;
      s_tick = 0;
      s_quit_sent = false;
      Application.IsQuitting = false;
    }

    public static void load_scene(string path) {
      SceneLoader.load(path);
    }

    /// <summary>
    /// Each frame runs exactly one FixedUpdate and advances the clock by FixedStep, so frame time
    /// and fixed time always match; Unity runs FixedUpdate zero or more times per frame and lets
    /// frame time follow the real clock.
    /// </summary>
    public static void step() {
      s_frame++;
      s_delta = FixedStep;
      s_time += FixedStep;
      s_tick++;
      List<Behaviour> list = behaviours(false);
      list.ForEach(start);
      s_tick++;
      call_all(list, "FixedUpdate");
      run_coroutines(Coroutine.Wait.Fixed);
      s_tick++;
      call_all(list, "Update");
      run_coroutines(Coroutine.Wait.Frame);
      call_all(list, "LateUpdate");
      s_tick++;
      run_coroutines(Coroutine.Wait.EndOfFrame);
      List<Object> due = new List<Object>();
      // Queued destroys run after the end-of-frame coroutines, while Unity completes them after
      // the Update loop and before rendering, so before WaitForEndOfFrame resumes.
      s_destroy_queue.RemoveAll(p => p.Value <= s_time + 1e-6 && add(due, p.Key));
      due.ForEach(destroy_now);
      if (Application.IsQuitting) {
        quit();
      }
    }

    public static void run(float seconds) {
      double end = s_time + seconds - 1e-6;
      while (s_time < end && !Application.IsQuitting) {
        step();
      }
    }

    public static bool send(string path, string method, string arg) {
      GameObject go = find(path, true);
      if (go == null) {
        return false;
      }
      if (send_message(go, method, arg, true) == 0) {
        Debug.LogError("SendMessage " + method + " has no receiver!");
      }
      return true;
    }

    public static void trigger(string a, string b) {
      trigger_message(a, b, "OnTriggerEnter");
    }

    public static void trigger_exit(string a, string b) {
      trigger_message(a, b, "OnTriggerExit");
    }

    public static void pause(bool paused) {
      behaviours(false).ForEach(b => message(b, "OnApplicationPause", paused));
    }

    public static void quit() {
      Application.IsQuitting = true;
      if (!s_quit_sent) {
        s_quit_sent = true;
        behaviours(false).ForEach(b => message(b, "OnApplicationQuit"));
      }
    }

    private static bool add(List<Object> list, Object o) {
      list.Add(o);
      return true;
    }

    private static void trigger_message(string a, string b, string method) {
      GameObject ga = find(a, true);
      GameObject gb = find(b, true);
      if (ga == null || gb == null) {
        Debug.LogWarning("trigger: no object " + (ga == null ? a : b));
        return;
      }
      // The caller declares the contact and no physics decides it: positions, rigidbodies and
      // layers are not checked, and an object without a collider gets a plain Collider added
      // first.
      Collider ca = ga.GetComponent<Collider>() ?? (Collider)ga.AddComponent(typeof(Collider));
      Collider cb = gb.GetComponent<Collider>() ?? (Collider)gb.AddComponent(typeof(Collider));
      if (ga.activeInHierarchy && gb.activeInHierarchy) {
        Array.ForEach(ga.GetComponents<MonoBehaviour>(), m => message(m, method, cb));
        Array.ForEach(gb.GetComponents<MonoBehaviour>(), m => message(m, method, ca));
      }
    }

    private static void start(Behaviour b) {
      if (b.m_enable_sent && !b.m_start_called) {
        b.m_start_called = true;
        message(b, "Start");
      }
    }

    private static void call_all(List<Behaviour> list, string method) {
      foreach (Behaviour b in list) {
        start(b);
        if (b.m_enable_sent) {
          message(b, method);
        }
      }
    }

    private static void run_coroutines(Coroutine.Wait phase) {
      foreach (Coroutine co in s_coroutines.ToArray()) {
        if (co.m_owner.m_destroyed || !co.m_owner.gameObject.activeInHierarchy) {
          co.stop();
        } else if (!co.m_done && co.ready(phase)) {
          co.resume();
        }
      }
      s_coroutines.RemoveAll(co => co.m_done);
    }

    internal static void stop_coroutines(MonoBehaviour owner, Predicate<Coroutine> match) {
      foreach (Coroutine co in s_coroutines) {
        if (ReferenceEquals(co.m_owner, owner) && match(co)) {
          co.stop();
        }
      }
    }

    internal static List<GameObject> all(bool include_inactive) {
      List<GameObject> result = new List<GameObject>();
      foreach (GameObject go in s_objects.ToArray()) {
        if (ReferenceEquals(go.transform.m_parent, null)) {
          walk(go, result, include_inactive);
        }
      }
      return result;
    }

    private static void walk(GameObject go, List<GameObject> result, bool include_inactive) {
      if (include_inactive || go.m_active) {
        result.Add(go);
        foreach (Transform child in go.transform.m_children.ToArray()) {
          walk(child.gameObject, result, include_inactive);
        }
      }
    }

    private static List<Behaviour> behaviours(bool include_inactive) {
      List<Behaviour> result = new List<Behaviour>();
      foreach (GameObject go in all(include_inactive)) {
        foreach (Component c in go.m_components) {
          if (c is Behaviour && !c.m_destroyed) {
            result.Add((Behaviour)c);
          }
        }
      }
      return result;
    }

    internal static GameObject find(string path, bool include_inactive) {
      if (string.IsNullOrEmpty(path)) {
        return null;
      }
      string[] parts = path.Trim('/').Split('/');
      List<GameObject> list = all(include_inactive);
      foreach (bool roots in new bool[] { true, false }) {
        if (!roots && path.StartsWith("/")) {
          break;
        }
        foreach (GameObject go in list) {
          if (ReferenceEquals(go.transform.m_parent, null) != roots || go.name != parts[0]) {
            continue;
          }
          Transform t = go.transform;
          for (int i = 1; i < parts.Length && t != null; i++) {
            t = t.m_children.Find(c => c.name == parts[i] && (include_inactive || c.gameObject.m_active));
          }
          if (t != null) {
            return t.gameObject;
          }
        }
      }
      return null;
    }

    internal static void on_hierarchy_changed(GameObject go, bool was) {
      bool now = go.activeInHierarchy;
      if (now && !was) {
        activate(go);
      } else if (was && !now) {
        deactivate(go);
        foreach (Coroutine co in s_coroutines) {
          if (!co.m_owner.gameObject.activeInHierarchy) {
            co.stop();
          }
        }
      }
    }

    internal static void activate(GameObject go) {
      foreach (Component c in go.m_components.ToArray()) {
        if (c is Behaviour && !c.m_destroyed && go.activeInHierarchy) {
          awake((Behaviour)c);
        }
      }
      foreach (Transform child in go.transform.m_children.ToArray()) {
        if (go.activeInHierarchy) {
          activate(child.gameObject);
        }
      }
    }

    private static void deactivate(GameObject go) {
      foreach (Component c in go.m_components.ToArray()) {
        if (c is Behaviour) {
          refresh((Behaviour)c);
        }
      }
      foreach (Transform child in go.transform.m_children.ToArray()) {
        deactivate(child.gameObject);
      }
    }

    internal static void awake(Behaviour b) {
      if (!b.m_awoken) {
        b.m_awoken = true;
        message(b, "Awake");
      }
      refresh(b);
    }

    internal static void refresh(Behaviour b) {
      bool on = b.m_awoken && b.m_behaviour_enabled && !b.m_destroyed && b.gameObject.activeInHierarchy;
      if (on != b.m_enable_sent) {
        b.m_enable_sent = on;
        message(b, on ? "OnEnable" : "OnDisable");
      }
    }

    internal static void destroy_now(Object o) {
      if (ReferenceEquals(o, null) || o.m_destroyed) {
        return;
      }
      if (o is GameObject) {
        GameObject go = (GameObject)o;
        List<GameObject> tree = new List<GameObject>();
        walk(go, tree, true);
        foreach (GameObject g in tree) {
          new List<Component>(g.m_components).ForEach(destroy_component);
          g.m_destroyed = true;
        }
        go.transform.attach(null);
        s_objects.RemoveAll(g => g.m_destroyed);
      } else if (o is Transform) {
        Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
      } else if (o is Component) {
        destroy_component((Component)o);
        ((Component)o).gameObject.m_components.Remove((Component)o);
      } else {
        o.m_destroyed = true;
      }
    }

    private static void destroy_component(Component c) {
      Behaviour b = c as Behaviour;
      if (b != null && b.m_enable_sent) {
        b.m_enable_sent = false;
        message(b, "OnDisable");
      }
      if (b != null && b.m_awoken) {
        message(b, "OnDestroy");
      }
      c.m_destroyed = true;
      if (c is MonoBehaviour) {
        stop_coroutines((MonoBehaviour)c, co => true);
      }
    }

    internal static MethodInfo find_method(Type type, string name, int argc) {
      (Type, string, int) key = (type, name, argc);
      MethodInfo found;
      if (!s_methods.TryGetValue(key, out found)) {
        for (Type t = type; t != null && found == null && !Object.s_engine_bases.Contains(t); t = t.BaseType) {
          foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) {
              found = m;
              break;
            }
          }
        }
        s_methods[key] = found;
      }
      return found;
    }

    internal static void message(Component target, string name, params object[] args) {
      MethodInfo m = find_method(target.GetType(), name, args.Length);
      if (m != null) {
        invoke(target, m, args);
      }
    }

    private static void invoke(Component target, MethodInfo m, object[] args) {
      try {
        object result = m.Invoke(target, args.Length == 0 ? null : args);
        // A coroutine is started for any message whose method returns IEnumerator, including
        // Update, which Unity refuses to run as a coroutine.
        if (result is IEnumerator && target is MonoBehaviour) {
          ((MonoBehaviour)target).StartCoroutine((IEnumerator)result);
        }
      } catch (TargetInvocationException e) {
        Debug.LogException(e.InnerException);
      } catch (Exception e) {
        Debug.LogException(e);
      }
    }

    internal static int send_message(GameObject go, string method, object value, bool from_text) {
      int count = 0;
      foreach (Component c in go.m_components.ToArray()) {
        if (!(c is MonoBehaviour) || c.m_destroyed) {
          continue;
        }
        MethodInfo m = find_method(c.GetType(), method, value == null ? 0 : 1) ?? find_method(c.GetType(), method, value == null ? 1 : 0);
        // A click from the host reaches only public methods, as a button's binding does.
        if (m == null || from_text && !m.IsPublic) {
          continue;
        }
        ParameterInfo[] ps = m.GetParameters();
        object arg = null;
        try {
          arg = ps.Length == 0 ? null : from_text ? convert_arg((string)value, ps[0].ParameterType) : value;
        } catch (Exception e) {
          Debug.LogException(e);
          continue;
        }
        if (ps.Length == 1 && arg == null && ps[0].ParameterType.IsValueType) {
          arg = Activator.CreateInstance(ps[0].ParameterType);
        }
        invoke(c, m, ps.Length == 0 ? new object[0] : new object[] { arg });
        count++;
      }
      return count;
    }

    private static object convert_arg(string arg, Type type) {
      if (arg == null || type == typeof(string) || type == typeof(object)) {
        return arg;
      }
      if (type.IsEnum) {
        return Enum.Parse(type, arg, true);
      }
      if (type == typeof(GameObject)) {
        return find(arg, true);
      }
      if (typeof(Component).IsAssignableFrom(type)) {
        GameObject go = find(arg, true);
        return go == null ? null : go.GetComponent(type);
      }
      return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }
  }
}
