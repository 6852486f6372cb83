/*
 * Decides when to show interstitial ads and forwards each accepted request to AdSystem. Requests
 * come from game events: screens opening and closing, prize lines finishing, declined resource
 * popups, a game-start delay and an idle timer. Every request passes through request_interstitial,
 * which checks three gates and a cooldown measured from the last dismissal. AdSystem callbacks
 * pause the world while an ad shows, record debug status, and on dismissal restart the cooldown
 * and cache the next ad. The last dismissal date persists through load and save.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdManager : MonoBehaviourSingleton<AdManager>
{
    #region Public Properties

    /// <summary>
    /// Duration makes the gap absolute. The default date is far in the past, so the cooldown is
    /// already met until a date is loaded or an ad is dismissed.
    /// </summary>
    public float SecondsSinceLastInterstitial { get { return (float)(m_last_interstitial_date - DateTime.UtcNow).Duration().TotalSeconds; } }
    public float InterstitialCooldownSeconds { get { return ABVariables.INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS.Value; } }

    /// <summary>
    /// The counter grows by one each second, so with a threshold of 60 and a counter of 45 this
    /// returns 15. It is clamped at 0 once the counter passes the threshold.
    /// </summary>
    public float IdleInterstitialTimeRemainingSeconds { get { return Mathf.Max(m_idle_interstitial_threshold_seconds - m_idle_counter, 0.0f); } }

    /// <summary>
    /// The gates are availability, player level and any IAP purchase. Cooldown is not checked here;
    /// request_interstitial adds it.
    /// </summary>
    public bool IsInterstitialPossible
    {
        get
        {
            if (!ABVariables.INTERSTITIAL_AVAILABILITY.Value)
            {
                return false;
            }
            if (MonoBehaviourSingleton<Player>.Instance.Level < ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value)
            {
                return false;
            }
            if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
            {
                return false;
            }

            return true;
        }
    }

    // DEBUG
    public string LastPlacement { get { return m_last_placement; } }
    public string LastStatus { get { return m_last_placement_result; } }

    #endregion

    #region Private Constants

    private const string LAST_INTERSTITIAL_DATE_SAVE_KEY = "AdManager::LastInterstitialDate";
    private const string DEFAULT_PLACEMENT_ID = "default";

    #endregion

    #region Private Exposed Variables

    [SerializeField]
    private float m_idle_interstitial_threshold_seconds;

    [SerializeField]
    private float m_game_start_interstitial_delay_seconds;

    #endregion

    #region Private and Protected Non-Serialized Variables

    /// <summary>
    /// This is stamped only when an ad is dismissed, so a failed or skipped ad does not restart the
    /// cooldown.
    /// </summary>
    private DateTime m_last_interstitial_date = new DateTime();

    /// <summary>
    /// This is re-armed each time the shop opens and cleared by an IAP purchase during that visit.
    /// </summary>
    private bool m_show_interstitial_on_screen_shop_dismiss = true;
    /// <summary>
    /// This is reset by any input and by every request_interstitial call, whether or not the
    /// request is accepted.
    /// </summary>
    private float m_idle_counter = 0;

    private const float IDLE_INTERSTITIAL_UPDATE_INTERVAL = 1.0f;

    private System.Action m_on_quit_cancelled;

    private string m_last_placement = "None";
    private string m_last_placement_result = "None";

    #endregion

    #region Debug

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_skip_cooldown()
    {
        // Backdates the last ad by the cooldown, truncated to whole seconds, so the next request
        // is not held back by the cooldown.
        m_last_interstitial_date = DateTime.UtcNow.Subtract(new TimeSpan(0, 0, (int)InterstitialCooldownSeconds));
    }

    [System.Diagnostics.Conditional("DEBUG")]
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public void debug_force_show_interstitial()
    {
        AdSystem.show_interstitial(DEFAULT_PLACEMENT_ID);
    }

    #endregion

    #region Public methods

    public void on_setup()
    {
        // The AdSystem listeners and the first cache are set up even when interstitials are
        // unavailable, so quit ads and callbacks still work.
        AdSystem.OnInterstitialDisplayedEvent += on_interstitial_displayed_listener;
        AdSystem.OnInterstitialFailedEvent += on_interstitial_failed_event_listener;
        AdSystem.OnInterstitialDismissedEvent += on_interstitial_dismissed_listener;
        AdSystem.OnInterstitialQuitCancelledEvent += on_interstitial_quit_cancelled_listener;

        AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID);

        // When ads are unavailable, no placement listeners or coroutines start, so only the quit
        // ad path remains.
        if (!ABVariables.INTERSTITIAL_AVAILABILITY.Value)
        {
            return;
        }

        PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
        PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;
        ScreenBase.on_screen_show_event += on_screen_show_listener;
        ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
        PopupPlayerResourceInfo.on_popup_player_resource_info_confirmation_declined_event += on_popup_player_resource_info_confirmation_declined_listener;

        InputHandler.on_input_event += on_input_listener;

        StartCoroutine(request_game_start_interstitial());
        StartCoroutine(idle_interstitial_coroutine());
    }

    public void load()
    {
        // This overwrites whatever date is in memory, including one set by a dismissal before
        // loading.
        m_last_interstitial_date = SaveSystem.get_date(LAST_INTERSTITIAL_DATE_SAVE_KEY);
    }

    public void save()
    {
        SaveSystem.set_date(LAST_INTERSTITIAL_DATE_SAVE_KEY, m_last_interstitial_date);
    }

    public void show_interstitial_and_quit(System.Action on_quit_cancelled = null)
    {
        // The callback is stored before the IAP check. It runs only if AdSystem later raises its
        // quit-cancelled event.
        m_on_quit_cancelled = on_quit_cancelled;

        // Players who bought an IAP quit at once with no ad. The availability, level and cooldown
        // gates are not applied on this path.
        if (MonoBehaviourSingleton<ProductManager>.Instance.HasPurchasedProductIAP)
        {
            Application.Quit();
            return;
        }

        m_last_placement = "OnQuit";
        m_last_placement_result = "Requested";
        AdSystem.quit_game();
    }

    public bool request_interstitial(string placement)
    {
        // Resetting first means any placement attempt, even a rejected one, restarts the idle
        // wait.
        m_idle_counter = 0;

        if (!IsInterstitialPossible)
        {
            return false;
        }
        // For example, with a 90-second cooldown and a dismissal 60 seconds ago, the request is
        // rejected.
        if (SecondsSinceLastInterstitial < InterstitialCooldownSeconds)
        {
            return false;
        }

        m_last_placement = placement;
        m_last_placement_result = "Requested";
        // The placement name is kept only for debug display. The ad is always shown from the
        // default placement. True means the ad was requested, not that it was displayed.
        AdSystem.show_interstitial(DEFAULT_PLACEMENT_ID);

        return true;
    }

    #endregion

    #region Private methods

    private IEnumerator request_game_start_interstitial()
    {
        yield return new WaitForSeconds(m_game_start_interstitial_delay_seconds);
        // The game-start ad is dropped while a sale or the starter pack is active. Otherwise it
        // still goes through the usual gates.
        if (IAPHelper.IsSaleActive)
        {
            yield break;
        }
        if (StarterPack.Instance.is_active())
        {
            yield break;
        }
        request_interstitial("GameStart");
    }

    private IEnumerator idle_interstitial_coroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(IDLE_INTERSTITIAL_UPDATE_INTERVAL);

            // Time spent while an ad is on screen does not count toward idleness.
            if (AdSystem.is_interstitial_active())
            {
                continue;
            }

            m_idle_counter++;
            // With a 60-second threshold, about 60 quiet ticks trigger an "Idle" request. That
            // request resets the counter, so the next one needs another full threshold.
            if (IdleInterstitialTimeRemainingSeconds <= 0.0f)
            {
                request_interstitial("Idle");
            }
        }
    }

    #region AdSystem Callbacks
    private void on_interstitial_displayed_listener()
    {
        // Passing this as the owner pairs the pause with the unpause in the dismissed handler.
        Main.pause_world(this);
        m_last_placement_result = "Displayed";
    }

    private void on_interstitial_failed_event_listener()
    {
        m_last_placement_result = "Failed";
    }

    private void on_interstitial_dismissed_listener()
    {
        Main.unpause_world(this);
        m_last_interstitial_date = DateTime.UtcNow;
        // The next ad is cached right away so a later request has one ready.
        AdSystem.cache_interstitial(DEFAULT_PLACEMENT_ID);
        m_last_placement_result = "Dismissed";
    }

    private void on_interstitial_quit_cancelled_listener()
    {
        if (m_on_quit_cancelled != null)
        {
            m_on_quit_cancelled();
            // Clearing after the call makes each stored callback run at most once.
            m_on_quit_cancelled = null;
        }
    }
    #endregion

    #region Interstitial Placement Callbacks
    private void on_machine_changed_listener(MachineType previous, MachineType current)
    {
        request_interstitial("MachineChanged");
    }

    private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
    {
        // No ad is requested for prize-wheel acquisitions, or when no current prize line has a
        // level other than 6, which includes an empty list.
        if (acquisition_type == AcquisitionType.PrizeWheel || MonoBehaviourSingleton<PrizeLineManager>.Instance.CurrentPrizeLines.FindAll(x => x.Level != 6).Count == 0)
        {
            return;
        }

        request_interstitial("PrizeLineComplete");
    }

    private void on_all_current_prize_lines_complete_listener()
    {
        request_interstitial("MachineComplete");
    }

    private void on_screen_show_listener(ScreenBase screen)
    {
        if (screen is ScreenMachines)
        {
            request_interstitial("ScreenMachineEnter");
        }
        else if (screen is ScreenPrizeLines)
        {
            request_interstitial("ScreenPrizeLines");
        }
        else if (screen is ScreenClaws)
        {
            request_interstitial("ScreenClaws");
        }
        else if (screen is ScreenShop)
        {
            // Each shop visit starts with the dismiss ad allowed; a purchase during the visit can
            // turn it off. Removing before adding keeps a single subscription across visits.
            ProductBase.on_purchased_event -= on_product_purchased_listener;
            ProductBase.on_purchased_event += on_product_purchased_listener;
            m_show_interstitial_on_screen_shop_dismiss = true;
        }
    }

    private void on_screen_dismiss_listener(ScreenBase screen)
    {
        if (screen is ScreenMachines)
        {
            request_interstitial("ScreenMachineExit");
        }
        else if (m_show_interstitial_on_screen_shop_dismiss && screen is ScreenShop)
        {
            request_interstitial("ScreenShop");
        }
    }

    private void on_popup_player_resource_info_confirmation_declined_listener(PlayerResourceType resource_type, bool not_enough)
    {
        // Only an "not enough" decline of the limited currency triggers the ad. Other declines
        // return early.
        if (!not_enough)
        {
            return;
        }

        if (resource_type != PlayerResourceType.CurrencyLimited)
        {
            return;
        }

        request_interstitial("NotEnoughCoins");
    }

    private void on_product_purchased_listener(ProductBase product)
    {
        if (product is ProductIAP)
        {
            // Only IAP products count. Unsubscribing here stops further handling until the shop
            // opens again.
            ProductBase.on_purchased_event -= on_product_purchased_listener;
            m_show_interstitial_on_screen_shop_dismiss = false;
        }
    }
    #endregion

    private void on_input_listener(InputEventData data)
    {
        // Any input restarts the idle countdown from zero.
        m_idle_counter = 0;
    }

    void Awake()
    {
        Instance = this;
    }
    #endregion
}
