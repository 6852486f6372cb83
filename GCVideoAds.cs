/*
 * Routes rewarded video calls to the provider for the platform: GCAdColony on Amazon builds and
 * GCSponsorPay elsewhere. on_setup must run first. It sets up the chosen provider and subscribes
 * to that provider's completion and abort events, which this class raises again through its own
 * static events, so callers never need to know which provider is active.
 */
using System;
using UnityEngine;

public class GCVideoAds : MonoBehaviourSingleton<GCVideoAds>
{
	#region Events

	public static Action<int> on_video_completed_event = null;
	public static Action on_video_aborted_event;

	#endregion

	#region Properties

	public bool VideoReady
	{
		get
		{
			if (Platforms.IsAmazon)
				return GCAdColony.Instance.VideoReady;
			else
				return GCSponsorPay.Instance.VideoReady;
		}
	}

	#endregion

	#region Object Interface

	public void on_setup()
	{
		// In the editor no provider is set up or subscribed, so the static events never fire
		// there.
		if (Application.isEditor)
			return;
		if (Platforms.IsAmazon)
		{
			GCAdColony.Instance.on_setup();
			GCAdColony.Instance.on_video_completed_event += on_video_completed_listener;
			GCAdColony.Instance.on_video_aborted_event += on_video_aborted_listener;
		}
		else
		{
			GCSponsorPay.Instance.on_setup();
			GCSponsorPay.Instance.on_video_completed_event += on_video_completed_listener;
			GCSponsorPay.Instance.on_video_aborted_event += on_video_aborted_listener;
		}
	}

	#endregion

	#region Functions

	public void show_video()
	{
		if (Application.isEditor)
			return;
		if (Platforms.IsAmazon)
			GCAdColony.Instance.show_video();
		else
			GCSponsorPay.Instance.show_video();
	}

	public void request_video_caching()
	{
		// Only SponsorPay receives caching requests; on Amazon this call does nothing.
		if (!Platforms.IsAmazon)
		{
			GCSponsorPay.Instance.request_video_caching();
		}
	}

	#endregion

	#region Callbacks

	private void on_video_completed_listener(int points)
	{
		if (on_video_completed_event != null)
			on_video_completed_event(points);
	}

	private void on_video_aborted_listener()
	{
		if (on_video_aborted_event != null)
			on_video_aborted_event();
	}

	private void Awake()
	{
		Instance = this;
	}

	#endregion
}
