/*
 * Keeps every saved value as a string in one dictionary, written as JSON to a file under the
 * persistent data path. The first use of the store, or the first after its host object is gone,
 * reloads that file. Loading also creates a host object that runs a coroutine to report the
 * outcome one frame later. Typed getters parse with the invariant culture and fall back to the
 * caller's default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

public static class SaveSystem {
  /// <summary>
  /// File name under the persistent data path; the Store getter always reloads this name.
  /// </summary>
  private const string GAME_STATE_NAME = "PrizeClaw2Save";

  public static event Action<bool> on_load_game_state_finished_event;
  public static event Action on_load_game_state_started_event;

  private static Dictionary<string, string> s_store = new Dictionary<string, string>();
  /// <summary>
  /// Holds the coroutine host; a destroyed host compares equal to null, and that comparison is what
  /// triggers the reload.
  /// </summary>
  private static CoroutineHost s_host;

  // The store lives as long as its host object: the first access in a new scene reads the save back.
  private static Dictionary<string, string> Store {
    get {
      if (s_host == null) {
        load_game_state(GAME_STATE_NAME);
      }
      return s_store;
    }
  }

  /// <summary>
  /// Reading Store here can load the file first if no host exists yet.
  /// </summary>
  public static void save_game_state(string name) {
    string path = Path.Combine(Application.persistentDataPath, name);
    try {
      Directory.CreateDirectory(Application.persistentDataPath);
      File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(Store));
      // The write goes to a .tmp file before the move, so a failed write leaves the previous save
      // file in place.
      File.Move(path + ".tmp", path, true);
    }
    catch (Exception e) {
      // Write failures are logged as warnings and never thrown to the caller.
      Debug.LogWarning("SaveSystem: could not write " + path + ": " + e.Message);
    }
  }

  // A missing file loads as success; an unreadable one as failure. Finished is raised on the next frame.
  private static void load_game_state(string name) {
    // The host is created before anything else, so Store reads made by started listeners do not
    // start a second load.
    s_host = new GameObject("SaveSystem").AddComponent<CoroutineHost>();

    if (on_load_game_state_started_event != null) {
      on_load_game_state_started_event();
    }

    // Values held only in memory are replaced by the file's contents.
    s_store = new Dictionary<string, string>();
    bool success = true;
    string path = Path.Combine(Application.persistentDataPath, name);
    if (File.Exists(path)) {
      try {
        // A file that holds a JSON null loads as an empty store.
        s_store = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
      }
      catch (Exception) {
        // After a parse error the store stays empty, and the failure is only reported through the
        // finished event.
        success = false;
      }
    }

    s_host.StartCoroutine(load_finished_coroutine(success));
  }

  private static IEnumerator load_finished_coroutine(bool success) {
    // Waiting one frame lets objects created during the load subscribe before finished is raised.
    yield return null;

    if (on_load_game_state_finished_event != null) {
      on_load_game_state_finished_event(success);
    }
  }

  public static bool has_key(string key, SaveKeyType type = SaveKeyType.Other) {
    return Store.ContainsKey(key);
  }

  private static string get_value(string key) {
    string value;
    // A missing key yields null, which each TryParse below rejects, so the default is returned.
    return Store.TryGetValue(key, out value) ? value : null;
  }

  public static int get_int(string key, int default_value) {
    int value;
    // For example, after set_int("x", -5), get_int("x", 0) returns -5 and get_int("y", 7) returns
    // 7.
    return int.TryParse(get_value(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : default_value;
  }

  public static void set_int(string key, int value) {
    Store[key] = value.ToString(CultureInfo.InvariantCulture);
  }

  public static float get_float(string key, float default_value) {
    float value;
    return float.TryParse(get_value(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : default_value;
  }

  public static void set_float(string key, float value) {
    // "R" keeps the float's exact value across a save and load.
    Store[key] = value.ToString("R", CultureInfo.InvariantCulture);
  }

  public static bool get_bool(string key, bool default_value = false) {
    bool value;
    return bool.TryParse(get_value(key), out value) ? value : default_value;
  }

  public static void set_bool(string key, bool value) {
    Store[key] = value ? "true" : "false";
  }

  public static string get_string(string key, string default_value) {
    // A key set to null also reads back as the default.
    return get_value(key) ?? default_value;
  }

  public static void set_string(string key, string value) {
    Store[key] = value;
  }

  public static DateTime get_date(string key, DateTime default_value = default(DateTime)) {
    DateTime value;
    // The "o" format written by set_date, read back with RoundtripKind, keeps the DateTime's kind.
    return DateTime.TryParse(get_value(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : default_value;
  }

  public static void set_date(string key, DateTime value) {
    Store[key] = value.ToString("o", CultureInfo.InvariantCulture);
  }

  public static T get_enum<T>(string key, T default_value) where T : struct, Enum {
    T value;
    // Values are stored by member name, so renaming an enum member makes old saves read as the
    // default.
    return Enum.TryParse<T>(get_value(key), out value) ? value : default_value;
  }

  public static void set_enum<T>(string key, T value) where T : struct, Enum {
    Store[key] = value.ToString();
  }
}
