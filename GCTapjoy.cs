using System;
using System.Collections.Generic;
using UnityEngine;

public class GCTapjoy : MonoBehaviourSingleton<GCTapjoy>
{
	#region Constants

	/// <summary>
	/// Save key names must stay stable or saved totals are lost.
	/// </summary>
	private const string LIFETIME_TAPJOY_POINTS_SAVE_KEY = "GCTapjoy::LifeTimeTapjoyPoints";
	private const string PENDING_TAPJOY_POINTS_SAVE_KEY = "GCTapjoy::PendingTapjoyPoints";

	// the poll rate table goes from 1s to 4s over the course of 20 requests
	private readonly float[] POLL_RATE = { 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4 };
	/// <summary>
	/// Index 3 is reached after roughly four seconds of polling at the one second rate.
	/// </summary>
	private const int POLL_FAIL_INDEX = 3; // when the poll index hits this value without any points, the player is informed that no offer was completed

	#endregion

	#region Properties

	public static event Action<int> on_tapjoy_spend_points_event;
	public static event Action on_no_tapjoy_offers_completed_event;

	// Keeps track of the amount of currency that has been earned by offer walling since the save key was last cleared
	private int LifeTimeTapjoyPoints
	{
		get
		{
			return SaveSystem.get_int(LIFETIME_TAPJOY_POINTS_SAVE_KEY, 0);
		}
		set
		{
			SaveSystem.set_int(LIFETIME_TAPJOY_POINTS_SAVE_KEY, value);
		}
	}

	// Offer walling points. Save key precent from iap duplicating if a game quits while processing points
	private int PendingTapjoyPoints
	{
		get
		{
			return SaveSystem.get_int(PENDING_TAPJOY_POINTS_SAVE_KEY, 0);
		}
		set
		{
			// Clamped at zero so a bad delta can never leave a negative pending balance.
			SaveSystem.set_int(PENDING_TAPJOY_POINTS_SAVE_KEY, Mathf.Max(value, 0));
		}
	}

	#endregion

	#region Object Interface

	public void on_setup()
	{
		// Tapjoy is not wired in the editor, so none of the events below fire there.
		if (Application.isEditor)
			return;

		Main.on_login_event += on_login_listener;

		//Tapjoy
		TapjoyPlugin.getTapPointsSucceeded += get_tap_points_succeeded_listener;
		TapjoyPlugin.getTapPointsFailed += get_tap_points_failed_listener;
		TapjoyPlugin.spendTapPointsSucceeded += spend_tap_points_succeeded_listener;
		TapjoyPlugin.spendTapPointsFailed += spend_tap_points_failed_listener;
		TapjoyPlugin.viewOpened += on_view_opened_listener;
		TapjoyPlugin.viewClosed += on_view_closed_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;

		try
		{
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				Dictionary<string, string> flags = new Dictionary<string, string>();
				TapjoyPlugin.RequestTapjoyConnect(AppIDs.TapjoyID, AppIDs.TapjoySecretKey, flags);
			}
		}
		catch (Exception) {}

		poll_for_points();
	}

	#endregion

	#region Functions
	// show the offers dialog and poll for points
	public void show_offers()
	{
		m_pending_warning = true;
		TapjoyPlugin.ShowOffers();

		poll_for_points();
	}
	#endregion

	private int m_poll_index;
	private bool m_pending_warning;

	#region tapjoy callbacks

	private void get_tap_points_succeeded_listener(int points)
	{
		// A balance below the pending amount shows that its spend went through before pending was
		// reset, so nothing is pending any more.
		if (points < PendingTapjoyPoints)
			PendingTapjoyPoints = 0;

		// Points equal to the pending amount were already granted and their spend failed, so they
		// are treated as nothing new and only spent again.
		if (points == 0 || points <= PendingTapjoyPoints)
		{
			// if the user has been waiting for points from an offer and
			// hasn't gotten anything after a few polls, we tell them

			if (m_pending_warning && m_poll_index == POLL_FAIL_INDEX)
			{
				m_pending_warning = false;
				if (on_no_tapjoy_offers_completed_event != null)
					on_no_tapjoy_offers_completed_event();
			}

			// there were no points, continue polling
			if (++m_poll_index < POLL_RATE.Length)
			{
				GameHelper.wait_to_call(this, TapjoyPlugin.GetTapPoints, POLL_RATE[m_poll_index]);
			}

			if (points > 0)
				TapjoyPlugin.SpendTapPoints(points);
		}
		else
		{
			m_pending_warning = false;

			// stop all polling process
			StopAllCoroutines();
			spend_points(points);
		}
    }

	private void spend_points(int points)
	{
		// Only the excess over what is already pending is granted; with 30 pending and a balance
		// of 50 the player gets 20.
		int delta = points - PendingTapjoyPoints;
        // Pending is saved before spending so a restart mid-spend does not grant the same points
        // again.
        PendingTapjoyPoints = points;
		TapjoyPlugin.SpendTapPoints(PendingTapjoyPoints);
		LifeTimeTapjoyPoints += delta;

		if (on_tapjoy_spend_points_event != null)
			on_tapjoy_spend_points_event(delta);
	}

    private void get_tap_points_failed_listener()
    {
    }

	private void spend_tap_points_succeeded_listener(int points)
	{
		// The server has taken the points, so nothing is left pending.
		PendingTapjoyPoints = 0;
	}

    private void spend_tap_points_failed_listener()
    {
		// The pending amount is kept, so the next poll retries the spend without granting it
		// again.
		poll_for_points();
    }

	private void on_view_opened_listener(TapjoyViewType tapjoy_view_type)
	{
		// The world is paused while the offer view covers the game.
		Main.pause_world(this);
		SoundManager.Instance.pause_music(false, 0f);
	}
	
	private void on_view_closed_listener (TapjoyViewType tapjoy_view_type)
	{
		Main.unpause_world(this);
		SoundManager.Instance.play_music(SoundType.MusicNewnessSticker, false, 0f);
	}

	#endregion

	private void poll_for_points()
	{
		// Restarts the schedule from the first one second slot.
		StopAllCoroutines();
		m_poll_index = 0;
		GameHelper.wait_to_call(this, TapjoyPlugin.GetTapPoints, POLL_RATE[m_poll_index]);
	}

	private void on_login_listener()
	{
		poll_for_points();
	}

	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		TapjoyPlugin.AppResume();
		poll_for_points();
	}
	private void on_application_pause_listener (bool is_new_session_on_return)
	{
		TapjoyPlugin.AppPause();
	}

	private void Awake()
	{
		Instance = this;
	}
}
