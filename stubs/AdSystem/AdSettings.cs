// Stand-in settings shared by the ad-network stand-ins (AdSystem, SponsorPay, AdColony, Tapjoy offer wall).
public static class AdSettings {
  public static bool Available { get; set; } = ServiceSettings.get_bool("ADS_AVAILABLE", true);
  public static float DurationSeconds { get; set; } = ServiceSettings.get_float("ADS_DURATION_SECONDS", 2f);
  public static bool VideoAbort { get; set; } = ServiceSettings.get_bool("ADS_VIDEO_ABORT", false);
  public static int VideoReward { get; set; } = ServiceSettings.get_int("ADS_VIDEO_REWARD", 1);
}
