using System;
using System.IO;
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
    return capture(() => { Host.load_scene(Path.Combine(AppContext.BaseDirectory, "scene.json")); Host.run(seconds); });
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
