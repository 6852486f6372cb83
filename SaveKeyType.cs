/// <summary>
/// Key categories passed to the save system; only Other exists.
/// </summary>
public enum SaveKeyType {
  Other
}
