/// <summary>
/// Constant app identifiers, zone identifiers and keys used to set up the ad and offer services.
/// </summary>
public static class AppIDs {
  public const string AdColonyAppID = "";
  public const string AdColonyV4VZoneID = "";
  public const string FyberAppID = "";
  public const string FyberSecurityKey = "";
  public const string TapjoyID = "";
  public const string TapjoySecretKey = "";
}
