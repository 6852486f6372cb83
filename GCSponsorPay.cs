using UnityEngine;
using SponsorPay;

public class GCSponsorPay : MonoBehaviourSingleton<GCSponsorPay>
{
	#region Constants

	// Message sent by Fyber plugin when a video has finished showing
	private const string VIDEO_COMPLETE_MSG = "CLOSE_FINISHED";

	// Message sent by Fyber plugin when a video has been aborted
	private const string VIDEO_ABORTED_MSG = "CLOSE_ABORTED";

	// Message sent by Fyber plugin when a video has failed to show
	private const string VIDEO_FAILED_MSG = "ERROR";

	// Time in seconds required between requesting for a video to cache
	private const float VIDEO_CACHING_INTERVAL = 15f;

	#endregion

	#region Variables

	/// <summary>
	/// Returns true if a video is already cached and ready to play.
	/// </summary>
	public bool VideoReady { get; private set; }

	// Raised when a video reward is granted or a video is aborted
	public System.Action<int> on_video_completed_event;
	public System.Action on_video_aborted_event;

	// Link to main SponsorPay plugin object.
	private SponsorPayPlugin m_sponsor_pay_plugin;

	// When true video will be played immediatly once it has finished caching
	private bool m_play_video_immediatly;

	// Last time video request was made (Time.time)
	private float m_last_video_request_time = -VIDEO_CACHING_INTERVAL;

	#endregion

	#region Setup

	public void on_setup()
	{
		// Setup must run before any other member is called, since every call goes through this
		// plugin reference.
		m_sponsor_pay_plugin = SponsorPayPluginMonoBehaviour.PluginInstance;
		m_sponsor_pay_plugin.OnNativeExceptionReceived += on_native_exception_listener;
		m_sponsor_pay_plugin.OnBrandEngageRequestResponseReceived += on_video_loaded_listener;
		m_sponsor_pay_plugin.OnBrandEngageRequestErrorReceived += on_video_failed_listener;
		m_sponsor_pay_plugin.OnBrandEngageResultReceived += on_video_completed_listener;
		m_sponsor_pay_plugin.OnDeltaOfCoinsReceived += on_reward_update_completed_listener;
		m_sponsor_pay_plugin.OnDeltaOfCoinsRequestFailed += on_reward_update_failed_listener;
		m_sponsor_pay_plugin.EnableLogging(Debug.isDebugBuild);
		m_sponsor_pay_plugin.ShowBrandEngageRewardNotification(false);
		m_sponsor_pay_plugin.ShowVCSNotifications(false);

		// Advertiser ID subscription failures are swallowed, so the plugin is never started if
		// this throws.
		try
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch (System.Exception) {}
	}

	#endregion

	#region Functions

	// Play a video
	public void show_video()
	{
		if (VideoReady)
		{
			// Video is ready to play immediately
			VideoReady = false;
			m_sponsor_pay_plugin.StartBrandEngage();
		}
		else
		{
			// Video not ready to play, request the video and play when cached
			m_play_video_immediatly = true;
			request_video_caching();
		}
	}

	// Request a video to be cached for playback
	public void request_video_caching()
	{
		// Marks the cache empty until the load response arrives, so the caching coroutine will not
		// double-request inside the interval.
		VideoReady = false;
		m_last_video_request_time = Time.time;
		m_sponsor_pay_plugin.RequestBrandEngageOffers("Gems", true); // "true" force-refreshes video cache
	}
	
	// Periodically requests a video to be cached while none is ready
	private System.Collections.IEnumerator video_caching_coroutine()
	{
		while(true)
		{
			if (!VideoReady)
			{
				// With a 15 second interval and 1 second ticks, a request made at Time.time 10
				// allows the next one only after 25.
				if (Time.time - m_last_video_request_time > VIDEO_CACHING_INTERVAL)
				{
					request_video_caching();
				}
			}
			yield return new WaitForSeconds(1);
		}
	}

	#endregion

	#region SponsorPay Events

	private void on_advertiser_id_obtained_listener(string id)
	{
		// The plugin only starts once an advertiser ID exists, so no videos or rewards arrive
		// before this callback.
		m_sponsor_pay_plugin.Start(AppIDs.FyberAppID, id, AppIDs.FyberSecurityKey);

		if (SystemInfoHelper.is_os_version_greater_or_equal_to_this_version("2.4"))
		{
			// From this OS version on videos are cached manually
			StartCoroutine(video_caching_coroutine());
		}
	}

	// SponsorPayPlugin.OnBrandEngageRequestResponseReceived
	private void on_video_loaded_listener(bool available)
	{
		if (available)
		{
			// When the caller is already waiting, the video plays right away and is not left
			// marked ready.
			VideoReady = !m_play_video_immediatly;
			if (m_play_video_immediatly)
			{
				// Show video if it was requested to show immediatly
				m_play_video_immediatly = false;
				m_sponsor_pay_plugin.StartBrandEngage();		
			}
		}
		else
		{
			VideoReady = false;
			on_video_failed_listener("No content available");
		}
	}

	// SponsorPayPlugin.OnBrandEngageRequestErrorReceived
	private void on_video_failed_listener(string message)
	{
		// A requested play that finds no video is dropped, so a video cached later does not play by itself.
		m_play_video_immediatly = false;
	}

	// SponsorPayPlugin.OnBrandEngageResultReceived
	private void on_video_completed_listener(string message)
	{
		// Only aborts raise an event here; completed videos are paid through
		// OnDeltaOfCoinsReceived instead.
		if (message == VIDEO_ABORTED_MSG)
		{
			if (on_video_aborted_event != null)
			{
				on_video_aborted_event();
			}
		}
		
		// Request another video
		request_video_caching();
	}

	// SponsorPayPlugin.OnDeltaOfCoinsReceived
	private void on_reward_update_completed_listener(double points_rewarded, string transaction_id)
	{
		// Zero or negative deltas are ignored so listeners only see real earnings.
		if (points_rewarded <= 0) return;

		if (on_video_completed_event != null)
		{
			// Fractional points are truncated, so a delta of 2.9 grants 2.
			on_video_completed_event((int)points_rewarded);
		}
	}

	// SponsorPayPlugin.OnDeltaOfCoinsRequestFailed
	private void on_reward_update_failed_listener(RequestError error)
	{
	}

	// SponsorPayPlugin.OnNativeExceptionReceived
	private void on_native_exception_listener(string message)
	{
	}

	#endregion

	#region Callbacks

	private void Awake()
	{ 
		Instance = this;
	}

	#endregion
}
