// Stand-in for the AdColony Unity plugin (V4VC rewarded video): a video plays for AdSettings.DurationSeconds, then reports watched or aborted.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AdColony {
  public static Action<bool, string, int> OnV4VCResult;
  public static Action OnVideoStarted;
  public static Action<bool> OnVideoFinished;
  public static Action<bool, string> OnAdAvailabilityChange;

  private static readonly HashSet<string> s_zones = new HashSet<string>();
  private static GameObject s_playing;

  public static void Configure(string appVersion, string appId, params string[] zoneIds) {
    Debug.Log("AdColony: Configure " + appVersion + " app " + appId + " zones " + string.Join(",", zoneIds ?? new string[0]));
    foreach (string zone in zoneIds ?? new string[0]) {
      s_zones.Add(zone);
      OnAdAvailabilityChange?.Invoke(AdSettings.Available, zone);
    }
  }

  public static bool IsV4VCAvailable(string zoneId) {
    return zoneId != null && s_zones.Contains(zoneId) && AdSettings.Available && s_playing == null;
  }

  /// <summary>
  /// popupResult is ignored in this stub; in the AdColony plugin, true asks for a result popup
  /// after the video.
  /// </summary>
  public static void ShowV4VC(bool popupResult, string zoneId) {
    Debug.Log("AdColony: ShowV4VC " + zoneId);
    if (!IsV4VCAvailable(zoneId)) {
      OnVideoFinished?.Invoke(false);
      return;
    }
    s_playing = ServiceHost.HostObject;
    OnVideoStarted?.Invoke();
    ServiceHost.after(AdSettings.DurationSeconds, () => {
      s_playing = null;
      bool watched = !AdSettings.VideoAbort;
      Debug.Log("AdColony: video " + (watched ? "watched" : "aborted"));
      OnVideoFinished?.Invoke(true);
      OnV4VCResult?.Invoke(watched, string.Empty, watched ? AdSettings.VideoReward : 0);
    });
  }
}
