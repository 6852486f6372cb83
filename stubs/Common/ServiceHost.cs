// Stand-in support for the outside-service stand-ins: a hidden host object that runs their timers, their settings and file lookup.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

internal class ServiceHost : MonoBehaviour {
  private static ServiceHost s_instance;

  public static GameObject HostObject {
    get {
      if (s_instance == null) {
        GameObject go = new GameObject("ServiceHost");
        UnityEngine.Object.DontDestroyOnLoad(go);
        s_instance = go.AddComponent<ServiceHost>();
      }
      return s_instance.gameObject;
    }
  }

  public static void after(float seconds, Action action) {
    HostObject.GetComponent<ServiceHost>().StartCoroutine(after_coroutine(seconds, action));
  }

  private static IEnumerator after_coroutine(float seconds, Action action) {
    if (seconds > 0f) {
      yield return new WaitForSeconds(seconds);
    } else {
      yield return null;
    }
    action();
  }
}

internal static class ServiceSettings {
  public static string get(string name, string fallback) {
    string value = Environment.GetEnvironmentVariable(name);
    return string.IsNullOrEmpty(value) ? fallback : value;
  }

  public static bool get_bool(string name, bool fallback) {
    string value = get(name, null);
    if (value == null) {
      return fallback;
    }
    value = value.Trim().ToLowerInvariant();
    return value == "1" || value == "true" || value == "yes" || value == "on";
  }

  public static int get_int(string name, int fallback) {
    int value;
    return int.TryParse(get(name, null), out value) ? value : fallback;
  }

  public static float get_float(string name, float fallback) {
    float value;
    return float.TryParse(get(name, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : fallback;
  }

  public static T get_enum<T>(string name, T fallback) where T : struct {
    T value;
    return Enum.TryParse(get(name, null), true, out value) ? value : fallback;
  }

  // A relative path is looked for from the working directory and from the assembly's folder, and their parents.
  public static string find_file(string path) {
    if (string.IsNullOrEmpty(path) || Path.IsPathRooted(path)) {
      return path;
    }
    foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }) {
      for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent) {
        string candidate = Path.Combine(dir.FullName, path);
        if (File.Exists(candidate) || Directory.Exists(candidate)) {
          return candidate;
        }
      }
    }
    return Path.GetFullPath(path);
  }
}
