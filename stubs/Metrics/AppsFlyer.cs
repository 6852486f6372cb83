// Stand-in for the AppsFlyer attribution wrapper: records the advertiser id it is started with.
using UnityEngine;

public static class AppsFlyer {
  public static string AdvertiserId { get; private set; }

  public static void initialize(string advertiser_id) {
    AdvertiserId = advertiser_id;
    Debug.Log("APPSFLYER initialize " + advertiser_id);
    Metrics.append("APPSFLYER initialize " + advertiser_id);
  }
}
