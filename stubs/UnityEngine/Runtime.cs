// Stand-in for the Unity engine: Time, Application, SystemInfo and Debug (log lines to standard output)
using System;
using System.IO;

namespace UnityEngine {
  public enum RuntimePlatform {
    IPhonePlayer,
    Android
  }

  public static class Time {
    public static float time { get { return (float)Host.s_time; } }
    public static float deltaTime { get { return Host.s_delta; } }
  }

  public static class Application {
    private static string s_persistent_data_path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "save");

    public static bool isEditor { get { return false; } }
    public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
    public static int targetFrameRate { get; set; }
    public static bool IsQuitting { get; internal set; }

    public static string persistentDataPath {
      get {
        Directory.CreateDirectory(s_persistent_data_path);
        return s_persistent_data_path;
      }
      set { s_persistent_data_path = value; }
    }

    public static void Quit() {
      IsQuitting = true;
    }
  }

  public static class SystemInfo {
    public static string operatingSystem { get; set; } = Environment.GetEnvironmentVariable("DEVICE_OPERATING_SYSTEM") ?? "Android OS 4.4.2 / API-19";
  }

  public static class Debug {
    public static bool isDebugBuild { get { return true; } }

    public static void Log(object message) { Console.WriteLine(text(message)); }
    public static void Log(object message, Object context) { Log(message); }
    public static void LogWarning(object message) { Console.WriteLine("WARNING: " + text(message)); }
    public static void LogWarning(object message, Object context) { LogWarning(message); }
    public static void LogError(object message) { Console.WriteLine("ERROR: " + text(message)); }
    public static void LogError(object message, Object context) { LogError(message); }
    public static void LogException(Exception exception) { LogError(exception); }

    private static string text(object message) {
      return message == null ? "Null" : message.ToString();
    }
  }
}
