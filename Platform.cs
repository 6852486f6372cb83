/// <summary>
/// Coarse platform split reported by Platforms.platform: Android or anything else.
/// </summary>
public enum Platform {
  Other,
  Android
}
