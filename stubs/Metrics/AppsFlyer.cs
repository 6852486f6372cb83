// Stand-in for the AppsFlyer attribution wrapper: logs the advertiser id it is started with.
using UnityEngine;

public static class AppsFlyer {
  public static void initialize(string advertiser_id) {
    Debug.Log("APPSFLYER initialize " + advertiser_id);
    Metrics.append("APPSFLYER initialize " + advertiser_id);
  }
}
