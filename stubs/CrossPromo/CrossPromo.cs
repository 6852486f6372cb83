// Stand-in for the cross-promotion service: no campaign unless CROSSPROMO_READY says so; redirects and impressions are logged.
using System.Collections.Generic;
using UnityEngine;

public static class CrossPromo {
  public static bool IsCrossPromotionReady { get; set; } = ServiceSettings.get_bool("CROSSPROMO_READY", false);
  public static string CampaignName { get; set; } = ServiceSettings.get("CROSSPROMO_CAMPAIGN", string.Empty);
  public static Dictionary<string, Texture> DownloadedTextures { get; } = new Dictionary<string, Texture>();
  public static int ImpressionCount { get; private set; }

  public static void redirect_to_target_url(string key) {
    Debug.Log("CrossPromo: redirect " + key);
  }

  public static void increase_campaign_impression_count(int count) {
    ImpressionCount += count;
    Debug.Log("CrossPromo: impressions " + ImpressionCount);
  }
}
