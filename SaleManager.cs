using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SaleManager : MonoBehaviourSingleton<SaleManager>
{
	public enum SaleType
	{
		Invalid = -1,

		TapjoySale,
	};

	private class SaleInfo
	{
		public ABVariableString ABVariableConnection;
		public float TimeRemaining;
		public bool IsCoroutineStarted;

		public SaleInfo(ABVariableString connection)
		{
			ABVariableConnection = connection;
		}

		/// <summary>
		/// Any nonzero remaining time counts as active, so a negative value after decay still
		/// counts.
		/// </summary>
		public bool IsActive { get { return TimeRemaining != 0; } }
	}

	public const float TIMER_POLL_RATE = 0.5f;

	public static event Action<SaleType, bool> on_sale_change_event;
	
	private const string SALE_TIME_SAVE_KEY_PREFIX = "SalesManager::";

	private Dictionary<SaleType, SaleInfo> m_sale_info_table = new Dictionary<SaleType, SaleInfo>();

	public void setup()
	{
		// Select which in-app sales need to use a time limit
		m_sale_info_table[SaleType.TapjoySale] = new SaleInfo(ABVariables.TAPJOY_SALE_END_DATE);
			
		// Fetch and store time remaining
		fetch_seconds();

		IAPManager.Instance.process_sales();

		NetworkTime.on_date_query_success_event += on_date_changed_listener;
		ABTestManager.OnDownloadsFinished += on_variables_changed_listener;
		NetworkStateManager.OnConnectedEvent += on_connection_changed_listener;
	}

	private float get_sale_remaining_seconds(SaleType sale_type)
	{
		float time_remaining = 0.0f;

		// Get last sale end time.
		DateTime end_time = SaveSystem.get_date(SALE_TIME_SAVE_KEY_PREFIX + sale_type.ToString(), DateTime.UtcNow);

		// Default to use system time.
		DateTime current_time = DateTime.UtcNow;

		// If online, use online time.
		if (NetworkStateManager.isConnected)
		{
			// Overwrite sale end time, if ab variable exists.
			SaleInfo sale_info;
			// Online, the A/B date overrides the saved end time and is saved for offline use. An
			// unparseable value leaves end_time at its default, the minimum date, so no time
			// remains.
			if (m_sale_info_table.TryGetValue(sale_type, out sale_info) &&
				DateTime.TryParse(sale_info.ABVariableConnection.Value, out end_time))
			{
				SaveSystem.set_date(SALE_TIME_SAVE_KEY_PREFIX + sale_type.ToString(), end_time);
			}

			// Use network time?
			current_time = NetworkTime.ProjectedDate;
		}

		// Determine seconds to display.
		if (current_time < end_time)
		{
			time_remaining = (float)(end_time - current_time).TotalSeconds;
		}
			
		return Mathf.Max(time_remaining, 0.0f); // final result cannot be negative
	}

	private void fetch_seconds()
	{
		// Current UI target types to display.
		foreach (KeyValuePair<SaleType, SaleInfo> entry in m_sale_info_table)
		{
			entry.Value.TimeRemaining = get_sale_remaining_seconds(entry.Key);
			// One coroutine per sale; the flag stops re-entrant calls, including the coroutine's
			// own first fetch_seconds, from starting another.
			if (entry.Value.IsActive && !entry.Value.IsCoroutineStarted)
			{
				entry.Value.IsCoroutineStarted = true;
                
				CoroutineManager.Instance.start_coroutine(this, entry.Key.ToString(), timer_decay_coroutine(entry.Key));

				if (on_sale_change_event != null)
				{
					on_sale_change_event(entry.Key, entry.Value.IsActive);
				}
			}
		}
	}

	private IEnumerator timer_decay_coroutine(SaleType sale_type)
	{
		// Make sure we have the correct seconds going into this coroutine.
		fetch_seconds();

		// Get sale info.
		SaleInfo sale_info;
		if (!m_sale_info_table.TryGetValue(sale_type, out sale_info))
		{
			yield break;
		}

		// The countdown decays locally by the poll rate and refetches only when it reaches zero,
		// so an extended sale keeps running.
		while (sale_info.TimeRemaining > 0)
		{
			// Decay the display timer seconds.
			sale_info.TimeRemaining -= TIMER_POLL_RATE;

			// Wait for poll rate seconds before next iteration.
			yield return new WaitForSeconds(TIMER_POLL_RATE);

			if (sale_info.TimeRemaining <= 0)
			{
				fetch_seconds();
			}
		}

		// Next frame; to allow the UI to hide.
		yield return new WaitForSeconds(TIMER_POLL_RATE);

		// Done with the coroutine, broadcast a notification and remove the timer.
		on_timer_complete(sale_type);
	}

	private void on_timer_complete(SaleType sale_type)
	{
		// The sale stays in the table; only its time and coroutine flag reset, so a later refresh
		// can start it again.
		SaleInfo sale_info;
		if (!m_sale_info_table.TryGetValue(sale_type, out sale_info))
		{
			return;
		}

		// Clear out any stale sale values.
		sale_info.TimeRemaining = 0;
		sale_info.IsCoroutineStarted = false;

		IAPManager.Instance.process_sales();

		// Notify anyone listening that the timer has run out.
		if (on_sale_change_event != null)
		{
			on_sale_change_event(sale_type, false);
		}
	}

	private void on_variables_changed_listener()
	{
		// Refresh the sales timer in case the new values affected the timer; hard trigger; ignore timer.
		refresh_timer();
	}

	private void on_date_changed_listener(DateTime date_update)
	{
		refresh_timer();
	}

	private void on_connection_changed_listener(bool is_connected)
	{
		if (is_connected)
		{
			refresh_timer();
		}
	}

	private void refresh_timer()
	{
		// Fetch and store time remaining
		fetch_seconds();

		IAPManager.Instance.process_sales();

		// Send out notifications for each varialble type.
		if (on_sale_change_event != null)
		{
			foreach (KeyValuePair<SaleType, SaleInfo> entry in m_sale_info_table)
			{
				on_sale_change_event(entry.Key, entry.Value.IsActive);
			}
		}
	}

	public float get_sale_display_time(SaleType sale_type)
	{
		SaleInfo sale_info;
		if (!m_sale_info_table.TryGetValue(sale_type, out sale_info))
		{
			return 0;
		}

		return sale_info.TimeRemaining;
	}

	public bool is_sale_active(SaleType sale_type)
	{
		if (sale_type == SaleType.Invalid)
		{
			return false;
		}

		return get_sale_display_time(sale_type) > 0.0f;
	}

	// Awake is called when the script instance is being loaded
	private void Awake()
	{
		// The singleton is assigned in Awake so other components can reach it in their Start.
		MonoBehaviourSingleton<SaleManager>.Instance = this;
	}
}
