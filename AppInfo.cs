/// <summary>
/// A single lazily created instance that reports the app's version as the fixed float 1.0.
/// </summary>
public class AppInfo {
  private static AppInfo s_instance;

  public static AppInfo Instance {
    get {
      if (s_instance == null) {
        s_instance = new AppInfo();
      }
      return s_instance;
    }
  }

  public float Version {
    get { return 1.0f; }
  }
}
