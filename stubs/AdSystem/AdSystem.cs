// Stand-in for the interstitial-ads wrapper: an interstitial is displayed, then dismissed after AdSettings.DurationSeconds.
using System;
using UnityEngine;

public static class AdSystem {
  public static event Action OnInterstitialDisplayedEvent;
  public static event Action OnInterstitialFailedEvent;
  public static event Action OnInterstitialDismissedEvent;
  public static event Action OnInterstitialQuitCancelledEvent;

  // The host object that shows the ad; a reset of the engine ends it.
  private static GameObject s_showing;

  public static void request_profile(string profile) {
    Debug.Log("AdSystem: request_profile " + profile);
  }

  public static void cache_interstitial(string placement) {
    Debug.Log("AdSystem: cache_interstitial " + placement);
  }

  public static void show_interstitial(string placement) {
    Debug.Log("AdSystem: show_interstitial " + placement);
    show(false);
  }

  public static bool is_interstitial_active() {
    return s_showing != null;
  }

  public static void quit_game() {
    Debug.Log("AdSystem: quit_game");
    show(true);
  }

  private static void show(bool quit_after) {
    if (s_showing != null || !AdSettings.Available) {
      Debug.Log("AdSystem: interstitial failed");
      OnInterstitialFailedEvent?.Invoke();
      if (quit_after) {
        Application.Quit();
      }
      return;
    }
    s_showing = ServiceHost.HostObject;
    Debug.Log("AdSystem: interstitial displayed");
    OnInterstitialDisplayedEvent?.Invoke();
    ServiceHost.after(AdSettings.DurationSeconds, () => {
      s_showing = null;
      Debug.Log("AdSystem: interstitial dismissed");
      OnInterstitialDismissedEvent?.Invoke();
      if (quit_after) {
        Application.Quit();
      }
    });
  }
}
