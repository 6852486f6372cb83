/*
 * Wraps a rewarded-video ad SDK as a scene singleton. on_setup attaches the result and status
 * listeners and then configures the SDK with one rewarded zone. show_video plays that zone only
 * while it reports a video ready, and a successful result is passed on to
 * on_video_completed_event.
 */
using UnityEngine;
using System;

public class GCAdColony : MonoBehaviourSingleton<GCAdColony>
{
	public Action<int> on_video_completed_event;

	public Action on_video_aborted_event;

    public bool VideoReady => AdColony.IsV4VCAvailable(AppIDs.AdColonyV4VZoneID);

    public void on_setup()
	{
		// Each += adds another handler, so calling on_setup twice would run every listener twice
		// per event.
		AdColony.OnV4VCResult += on_v4vc_result_listener;
		AdColony.OnVideoStarted += on_video_started_listener;
		AdColony.OnVideoFinished += on_video_finished_listener;
		AdColony.OnAdAvailabilityChange += on_ad_availability_change_listener;

		AdColony.Configure(string.Format("version:{0},store:amazon", AppInfo.Instance.Version), AppIDs.AdColonyAppID, new string[] { AppIDs.AdColonyV4VZoneID });
    }

	public void show_video()
	{
        if (VideoReady)
		{
            AdColony.ShowV4VC(false, AppIDs.AdColonyV4VZoneID);
		}
	}

	private void on_v4vc_result_listener(bool success, string name, int amount)
	{
		// A failed result or a reward of zero or less is dropped, so subscribers only ever receive
		// positive amounts.
		if (!success || amount <= 0)
		{
			return;
		}

        on_video_completed_event?.Invoke(amount);
    }

	private void on_video_started_listener()
	{
	}

	private void on_video_finished_listener(bool shown)
	{
	}

	private void on_ad_availability_change_listener(bool available, string zone_id)
	{
	}

	private void Awake()
	{
		Instance = this;
	}
}
