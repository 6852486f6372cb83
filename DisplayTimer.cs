using System;
using UnityEngine;

public class DisplayTimer : MonoBehaviour {

    private const string COROUTINE_LABEL = "DisplayTimerCoroutine";

    [SerializeField]
    protected UILabel m_timer_display;

	[SerializeField]
	protected GameObject m_sale_image_group;

	[SerializeField]
	protected GameObject m_sale_text_group;

	// Define which type of timer to time.
	[SerializeField]
	protected SaleManager.SaleType m_what_to_time = SaleManager.SaleType.Invalid;

	 // Seconds to countdown from.
    private float m_seconds;

	// Ensure the refresh coroutine is only ran once per lifespan.
    private bool m_coroutine_started;

	// Use this for initialization.
    void Start()
    {
		var active = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(m_what_to_time);

		NGUITools.SetActive(m_sale_image_group, active);
		NGUITools.SetActive(m_sale_text_group, active);

		if (null != m_timer_display && active && !m_coroutine_started)
		{
			CoroutineManager.Instance.start_coroutine(this, COROUTINE_LABEL, timer_coroutine());
			m_coroutine_started = true;
		}

		// Removing before adding keeps a single subscription if Start runs again.
		SaleManager.on_sale_change_event -= on_sale_change_listener;
		SaleManager.on_sale_change_event += on_sale_change_listener;
    }

	void OnEnable () 
	{
		var active = MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(m_what_to_time);

		NGUITools.SetActive(m_sale_image_group, active);
		NGUITools.SetActive(m_sale_text_group, active);
	}

	void OnDestroy()
	{
		SaleManager.on_sale_change_event -= on_sale_change_listener;
	}

    void fetch_seconds()
    {
		m_seconds = MonoBehaviourSingleton<SaleManager>.Instance.get_sale_display_time(m_what_to_time);
    }

    System.Collections.IEnumerator timer_coroutine()
    {
        // Make sure we have the correct seconds going into this coroutine.
        fetch_seconds();

		// Mirrors SaleManager's decay loop, but only for display; each tick subtracts the poll
		// rate locally.
		while (m_seconds > 0) {

			// Decay the display timer seconds.
			m_seconds -= SaleManager.TIMER_POLL_RATE;

			// Update the timer display.
			m_timer_display.text = build_timer(m_seconds);

			// Wait for poll rate seconds before next iteration.
			yield return new WaitForSeconds(SaleManager.TIMER_POLL_RATE);

			if (m_seconds <= 0) {
				fetch_seconds();
			}
        }

        // Next frame; to allow the UI to hide.
        yield return new WaitForSeconds(SaleManager.TIMER_POLL_RATE);

        // Done with the coroutine, broadcast a notification and remove the timer.
        on_timer_complete();
    }

    void on_timer_complete()
    {
        m_seconds = 0;
        m_coroutine_started = false;

		// Hide the sales based game objects.
		NGUITools.SetActive(m_sale_image_group, false);
		NGUITools.SetActive(m_sale_text_group, false);
    }

	public void on_sale_change_listener(SaleManager.SaleType which_sale, bool is_sale_active)
	{
		if (m_what_to_time != which_sale)
		{
			return;
		}

		// Refresh the time remaining time without hitting the network (normal path for boot).
		fetch_seconds();

		// If time remaining exists, start the coroutine (this prevents normal display ticking down if IAP was successful).
		if (m_seconds != 0 && !m_coroutine_started)
		{
			m_coroutine_started = true;
			CoroutineManager.Instance.start_coroutine(this, COROUTINE_LABEL, timer_coroutine());
		}

		NGUITools.SetActive(m_sale_image_group, is_sale_active);
		NGUITools.SetActive(m_sale_text_group, is_sale_active);
	}

    public static string build_timer(float seconds)
    {
		// Convert seconds to a TimeSpan object.
		TimeSpan span = TimeSpan.FromSeconds(Mathf.Max(0, seconds));

        // Rounds up, so 7.1 days shows as "8 Days", and exactly 7 days falls through to h:mm:ss.
        int total_days = Mathf.CeilToInt((float)span.TotalDays);

		// Return empty if time remaining is over a 1000 days.
		if (total_days > 1000)
		{
			return string.Empty;
		}

		// 1 year or more
		if (total_days > 365)
		{
			// Whole years only: 400 days shows "1 years".
			return string.Format("{0} years", total_days / 365);
		}
		
		// 7 days or more.
		if (total_days > 7)
		{
			return string.Format("{0} Days", total_days);
		}
		
		return build_timer(span);
    }

	public static string build_timer(TimeSpan span)
	{
		// Build the string text with the time span data.
		return span.TotalHours >= 1 ? string.Format("{0:D1}:{1:D2}:{2:D2}", span.Days * 24 + span.Hours, span.Minutes, span.Seconds)
		: string.Format("{0:D1}:{1:D2}", span.Minutes, span.Seconds);
	}
}
