// Stand-in for the Tapjoy Unity plugin (legacy static API): an offer wall that opens then closes, and a local tap-points balance.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TapjoyViewType {
  OFFERWALL,
  DAILY_REWARD,
  VIDEO
}

public static class TapjoyPlugin {
  public static event Action<int> getTapPointsSucceeded;
  public static event Action getTapPointsFailed;
  public static event Action<int> spendTapPointsSucceeded;
  public static event Action spendTapPointsFailed;
  public static event Action<TapjoyViewType> viewOpened;
  public static event Action<TapjoyViewType> viewClosed;

  public static int Points { get; set; } = ServiceSettings.get_int("TAPJOY_POINTS", 0);

  public static void credit_points(int points) {
    Points += points;
    Debug.Log("Tapjoy: credited " + points + ", balance " + Points);
  }

  public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, string> flags) {
    Debug.Log("Tapjoy: RequestTapjoyConnect " + appID);
  }

  public static void ShowOffers() {
    Debug.Log("Tapjoy: ShowOffers");
    viewOpened?.Invoke(TapjoyViewType.OFFERWALL);
    // The wall closes by itself after AdSettings.DurationSeconds with no user action, while in
    // Tapjoy the user dismisses it.
    ServiceHost.after(AdSettings.DurationSeconds, () => {
      Debug.Log("Tapjoy: offer wall closed");
      viewClosed?.Invoke(TapjoyViewType.OFFERWALL);
    });
  }

  public static void GetTapPoints() {
    Debug.Log("Tapjoy: GetTapPoints " + Points);
    getTapPointsSucceeded?.Invoke(Points);
  }

  public static void SpendTapPoints(int points) {
    Debug.Log("Tapjoy: SpendTapPoints " + points);
    if (points < 0 || points > Points) {
      spendTapPointsFailed?.Invoke();
      return;
    }
    Points -= points;
    spendTapPointsSucceeded?.Invoke(Points);
  }

  public static void AppResume() {
    Debug.Log("Tapjoy: AppResume");
  }

  public static void AppPause() {
    Debug.Log("Tapjoy: AppPause");
  }
}
