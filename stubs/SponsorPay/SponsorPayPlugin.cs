// Stand-in for the SponsorPay/Fyber Unity plugin: a rewarded video plays for AdSettings.DurationSeconds, then reports its result and the coins earned (AdSettings.VideoReward).
using System;
using UnityEngine;

namespace SponsorPay {
  public class RequestError {
    public RequestError(string message) {
      Message = message;
    }

    public string Message { get; private set; }
  }

  public class SponsorPayPlugin {
    public event Action<string> OnNativeExceptionReceived;
    public event Action<bool> OnBrandEngageRequestResponseReceived;
    public event Action<string> OnBrandEngageRequestErrorReceived;
    public event Action<string> OnBrandEngageResultReceived;
    public event Action<double, string> OnDeltaOfCoinsReceived;
    public event Action<RequestError> OnDeltaOfCoinsRequestFailed;

    private bool m_started;
    private bool m_offer_ready;
    private bool m_query_vcs;
    private GameObject m_playing;

    public void EnableLogging(bool shouldEnableLogging) {
      Debug.Log("SponsorPay: EnableLogging " + shouldEnableLogging);
    }

    public void ShowBrandEngageRewardNotification(bool showNotification) {
      Debug.Log("SponsorPay: ShowBrandEngageRewardNotification " + showNotification);
    }

    public void ShowVCSNotifications(bool showNotification) {
      Debug.Log("SponsorPay: ShowVCSNotifications " + showNotification);
    }

    public void Start(string appId, string userId, string securityToken) {
      Debug.Log("SponsorPay: Start app " + appId + " user " + userId);
      m_started = true;
    }

    public void RequestBrandEngageOffers(string currencyName, bool queryVCS) {
      Debug.Log("SponsorPay: RequestBrandEngageOffers " + currencyName + " " + queryVCS);
      if (!m_started) {
        OnBrandEngageRequestErrorReceived?.Invoke("SponsorPay is not started");
        return;
      }
      m_query_vcs = queryVCS;
      // Whether an offer is ready depends only on AdSettings.Available and on whether a video is
      // already playing, whereas the real plugin gets this answer from the ad network's servers.
      m_offer_ready = AdSettings.Available && m_playing == null;
      OnBrandEngageRequestResponseReceived?.Invoke(m_offer_ready);
    }

    public void StartBrandEngage() {
      Debug.Log("SponsorPay: StartBrandEngage");
      if (!m_offer_ready || m_playing != null) {
        OnBrandEngageResultReceived?.Invoke("ERROR");
        return;
      }
      m_offer_ready = false;
      m_playing = ServiceHost.HostObject;
      bool query_vcs = m_query_vcs;
      // The viewer never acts here: after AdSettings.DurationSeconds, AdSettings.VideoAbort alone
      // decides whether the video counts as finished or aborted.
      ServiceHost.after(AdSettings.DurationSeconds, () => {
        m_playing = null;
        bool watched = !AdSettings.VideoAbort;
        Debug.Log("SponsorPay: video " + (watched ? "watched" : "aborted"));
        OnBrandEngageResultReceived?.Invoke(watched ? "CLOSE_FINISHED" : "CLOSE_ABORTED");
        if (watched && query_vcs) {
          Debug.Log("SponsorPay: delta of coins " + AdSettings.VideoReward);
          OnDeltaOfCoinsReceived?.Invoke(AdSettings.VideoReward, Guid.NewGuid().ToString("N"));
        }
      });
    }
  }

  public class SponsorPayPluginMonoBehaviour : MonoBehaviour {
    private static SponsorPayPlugin s_plugin;
    private static GameObject s_host;

    // One plugin per run of the engine: a reset of the engine starts a new one.
    public static SponsorPayPlugin PluginInstance {
      get {
        if (s_plugin == null || s_host == null) {
          s_plugin = new SponsorPayPlugin();
          s_host = ServiceHost.HostObject;
        }
        return s_plugin;
      }
    }
  }
}
