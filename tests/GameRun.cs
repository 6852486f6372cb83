using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Starts the game from its scene data in a fresh save folder, as the host does, and captures what it logs.
public static class GameRun
{
  public static string SavePath;

  public static string start(float seconds = 1f, bool fresh = true)
  {
    if (fresh || SavePath == null) {
      SavePath = Path.Combine(Path.GetTempPath(), "game_tests_" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(SavePath);
    }
    Application.persistentDataPath = SavePath;
    Host.reset();
    clear_static_events();
    // The same draws every run, so a test's outcome does not hang on chance.
    UnityEngine.Random.InitState(1);
    return capture(() => { Host.load_scene(Path.Combine(AppContext.BaseDirectory, "scene.json")); Host.run(seconds); });
  }

  // A new process starts with no listeners: drop those that the previous run's objects left on static events.
  public static void clear_static_events()
  {
    foreach (Type type in typeof(Main).Assembly.GetTypes().Concat(typeof(Host).Assembly.GetTypes())) {
      if (type.ContainsGenericParameters) {
        continue;
      }
      foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
        if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly) {
          field.SetValue(null, null);
        }
      }
    }
  }

  public static string capture(Action action)
  {
    TextWriter original = Console.Out;
    StringWriter writer = new StringWriter();
    Console.SetOut(writer);
    try {
      action();
    } finally {
      Console.SetOut(original);
    }
    return writer.ToString();
  }
}
