/*
 * Owns every popup and the stack of those showing. Game events set static pending flags on popup
 * types, and show_pending_popups later shows them in a fixed priority order once nothing else is
 * active. Popups report show and dismiss through PopupBase events; those events keep the stack and
 * the faded background in sync, and each dismissal triggers the next pending pass. Web redirects
 * to the video or offer wall dismiss every popup, pause the world behind a spinner until an SDK
 * callback or a timeout, and pass the reward to the requesting popup or turn it into
 * resource-offer options. In the editor, a confirmation popup stands in for the SDK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviourSingleton<PopupManager>
{
	// Member
	[SerializeField] private Transform m_popups_root;
	
	[SerializeField] private UITweener m_tween_fade_background_show;
	[SerializeField] private UITweener m_tween_fade_background_dismiss;
	
	[SerializeField] private UISprite m_loading_spinner;
	[SerializeField] private float m_web_redirect_timeout;
	
	/// <summary>
	/// The popup that started the current redirect. It gets first claim on the SDK result and is
	/// cleared after one use.
	/// </summary>
	private UIBase m_web_redirect_requester;
	
	// Popup cache
	private Dictionary<Type, PopupBase> m_popups = new Dictionary<Type, PopupBase>();
	
	// Popup stack
	private List<PopupBase> m_popup_stack = new List<PopupBase>();
	
	// Member: Private
	private bool m_pending_popups_coroutine_active;
	
	/// <summary>
	/// True while a redirect is in flight. SDK callbacks and app resume clear it, which ends the
	/// timeout loop early.
	/// </summary>
	private bool m_waiting_for_web_redirect;
	
	/// <summary>
	/// Records whether the current premium sale popup was seen, so it shows once per sale.
	/// </summary>
	private const string POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY = "PopupManager::PopupSaleCurrencyPremiumViewed";

	// Method: Public
	public T get<T>() where T : PopupBase
	{
		PopupBase popup = null;
		// A cache miss creates the popup and stores it, so later calls for the same T return that
		// same instance.
		if (!m_popups.TryGetValue(typeof(T), out popup))
		{
			popup = instantiate_popup<T>();
		}
		return popup as T;
	}
	
	public bool is_active<T>() where T : PopupBase
	{
		return MonoBehaviourSingleton<UIManager>.Instance.is_active<T>(m_popups_root);
	}
	
	public bool is_any_active()
	{
		foreach (PopupBase popup in m_popup_stack)
		{
			if (popup.IsShowing)
			{
				// Some popups in the stack may be considered
				// inactive because they are just transitioning
				// away, but they should still be considered information
				return true;
			}
		}
		// Falls back to UIManager's check of anything active under the popup root.
		return is_active<PopupBase>();
	}
	
	/// <summary>
	/// Returns false and changes nothing when no popup is showing. Otherwise the requester is
	/// passed to the top popup's enable_input or disable_input.
	/// </summary>
	public bool toggle_input_top_popup(MonoBehaviour requester, bool enable)
	{
		if (m_popup_stack.Count > 0)
		{
			PopupBase popup = m_popup_stack[m_popup_stack.Count - 1];
			if (enable)
			{
				popup.enable_input(requester);
			}
			else
			{
				popup.disable_input(requester);
			}
			return true;
		}
		return false;
	}
	
	public void web_redirect(UIBase requester, WebRedirectDestination destination, WebRedirectSource source, Dictionary<string, string> additional_parameters = null)
	{
		// The requester is stored before any yield, so an SDK callback arriving later can still
		// find it.
		m_web_redirect_requester = requester;
		GameHelper.LastWebRedirectDestination = destination;
		GameHelper.LastWebRedirectSource = source;
		if (destination == WebRedirectDestination.Tapjoy)
		{
			StartCoroutine(prep_for_web_redirect(show_tapjoy));
		}
		else if (destination == WebRedirectDestination.VideoProvider)
		{
			StartCoroutine(prep_for_web_redirect(show_video_provider));
		}
		else
		{
			// Other destinations start nothing, so no requester is kept.
			m_web_redirect_requester = null;
		}
	}
	
	public PopupBase get_top_popup()
	{
		return m_popup_stack.Count > 0 ? m_popup_stack[m_popup_stack.Count - 1] : null;
	}

	public void show_pending_popups()
	{
		// A popup or tutorial already on screen defers the pass. The dismiss, screen and toast
		// listeners retry later.
		if (is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return;
		}
		StartCoroutine(show_pending_popups_coroutine());
	}

	public void navigate_backwards()
	{
		// Dismiss the top-most popup
		if (m_popup_stack.Count > 0)
		{
			m_popup_stack[m_popup_stack.Count - 1].navigate_backwards();
		}
	}

	public void dismiss_all(Action on_complete = null)
	{
		StartCoroutine(dismiss_all_coroutine(on_complete));
	}

	/// <summary>
	/// Returns only once the stack is empty, and only then calls on_complete. If the top popup
	/// refuses navigate_backwards, the loop exits without calling on_complete.
	/// </summary>
	private IEnumerator dismiss_all_coroutine(Action on_complete = null)
	{
		yield return new WaitForFixedUpdate();
		while (m_popup_stack.Count > 0)
		{
			// The stack shrinks only when on_popup_dismiss_listener removes the popup. The
			// fixed-update waits give that removal time to happen before the top is checked again.
			if (!m_popup_stack[m_popup_stack.Count - 1].navigate_backwards())
			{
				yield break;
			}
			yield return new WaitForFixedUpdate();
		}
		if (on_complete != null)
		{
			on_complete();
		}
	}
	
	// Method: Private
	private IEnumerator show_pending_popups_coroutine()
	{
		// The coroutine starts on every call, but only one instance gets past this guard. A second
		// call made while the first is polling exits here.
		if (m_pending_popups_coroutine_active)
		{
			yield break;
		}
		m_pending_popups_coroutine_active = true;
		
		// Polls every 0.5 s until the games proxy finishes its initial load and any file load.
		while (GooglePlayGamesProxy.Instance.IsPendingInitialLoad || GooglePlayGamesProxy.Instance.IsLoadingFile)
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		// The order is the priority order. Once one popup shows, the following checks see
		// PopupManager.is_any_active as true and return false, keeping their pending state for the
		// pass after that popup is dismissed.
		PopupMachineComplete.show_if_pending();
		PopupMysteryReward.show_if_pending();
		PopupLevelUp.show_if_pending();
		PopupMissions.show_if_pending();
		PopupLoginReward.show_if_pending();
		PopupStarterPack.show_if_pending();
		PopupSaleCurrencyPremium.show_if_pending();
		PopupPlayerResourceOffer.show_if_pending();
		PopupFacebookShare.show_if_pending();
		PopupRateUs.show_if_pending();
		// check_status runs before show_if_pending so the offer-wall popup sees current status.
		PopupTapjoy.check_status();
		PopupTapjoy.show_if_pending();
		PopupXPromo.show_if_pending();
		
		m_pending_popups_coroutine_active = false;
	}
	
	/// <summary>
	/// Returns the requester's own answer. False means nobody handled the result, and callers then
	/// process the points themselves.
	/// </summary>
	private bool inform_web_redirect_requester(int points = 0)
	{
		if (m_web_redirect_requester == null)
		{
			return false;
		}
		bool retval = m_web_redirect_requester.on_web_redirect_complete(points);
		m_web_redirect_requester = null;
		return retval;
	}
	
	private IEnumerator prep_for_web_redirect(Action on_success)
	{
		// Popups are cleared before the redirect. If a popup refuses to close, this still
		// continues.
		yield return StartCoroutine(this.dismiss_all_coroutine());

		if (!NetworkStateManager.isConnected)
		{
			// Offline, the redirect stops here and the SDK is never opened.
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
			yield break;
		}

		toggle_faded_background(true);

		// Started without waiting, so the SDK call below runs while the spinner counts down.
		StartCoroutine(web_redirect_timeout_coroutine());

		on_success();
	}
	
	private IEnumerator web_redirect_timeout_coroutine()
	{
		// Pauses the world and shows the spinner until an SDK callback clears
		// m_waiting_for_web_redirect or the m_web_redirect_timeout seconds run out. For example,
		// with a timeout of 10 and no callback, the loop runs about 10 seconds of ticks.
		Main.pause_world(this);
		NGUITools.SetActive(m_loading_spinner, true);
		m_waiting_for_web_redirect = true;
		float timeout = m_web_redirect_timeout;
		while (timeout > 0f && m_waiting_for_web_redirect)
		{
			yield return new WaitForFixedUpdate();
			timeout -= Time.deltaTime;
		}
		NGUITools.SetActive(m_loading_spinner, false);
		Main.unpause_world(this);
		// A flag still set here means the timeout ran out. Only video redirects tell the player
		// about it.
		if (m_waiting_for_web_redirect && GameHelper.LastWebRedirectDestination == WebRedirectDestination.VideoProvider)
		{
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupVideoNotReady>().show();
		}
		m_waiting_for_web_redirect = false;
		if (is_active<PopupBase>())
		{
			yield break;
		}
		// When no popup took over, pending popups get a chance. The background is hidden a tick
		// later only if none of them showed.
		show_pending_popups();

		yield return new WaitForFixedUpdate();

		if (is_active<PopupBase>())
		{
			yield break;
		}
		toggle_faded_background(false);
	}
	
	private void show_tapjoy()
	{
		if (Application.isEditor)
		{
			// In the editor, a confirmation popup with these exact strings simulates the SDK after
			// 0.5 s. Its answer is routed back by the editor confirmation listeners below.
			GameHelper.wait_to_call(this, delegate
			{
				get<PopupConfirmation>().show("Offer Wall", "Did you complete\nan offer?");
			}, 0.5f);
		}
		else
		{
			MonoBehaviourSingleton<GCTapjoy>.Instance.show_offers();
		}
	}
	
	private void show_video_provider()
	{
		if (Application.isEditor)
		{
			GameHelper.wait_to_call(this, delegate
			{
				get<PopupConfirmation>().show("Video Ad", "Did you watch\nthe video ad?");
			}, 0.5f);
		}
		else
		{
			MonoBehaviourSingleton<GCVideoAds>.Instance.show_video();
		}
	}
	
	private void toggle_faded_background(bool visible)
	{
		// Both fade tweens are disabled first so the one that plays is never fought by the other.
		m_tween_fade_background_show.enabled = false;
		m_tween_fade_background_dismiss.enabled = false;
		if (visible)
		{
			m_tween_fade_background_show.PlayForward();
		}
		else
		{
			m_tween_fade_background_dismiss.PlayForward();
		}
	}
	
	private void on_popup_show_listener(PopupBase popup)
	{
		toggle_faded_background(true);
		// Showing an already stacked popup only refreshes the background and does not add a
		// duplicate entry.
		if (popup != null && !m_popup_stack.Contains(popup))
		{
			m_popup_stack.Add(popup);
		}
	}
	
	private void on_popup_dismiss_listener(PopupBase popup)
	{
		if (popup != null && m_popup_stack.Contains(popup))
		{
			m_popup_stack.Remove(popup);
		}
		// The background fades out only when the last popup leaves.
		if (m_popup_stack.Count == 0)
		{
			toggle_faded_background(false);
		}

		if (popup is PopupSaleCurrencyPremium)
		{
			// Marks the current sale as seen, so on_active_sale_changed_listener does not queue it
			// again.
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, true);
		}

		if (popup is PopupLevelUp)
		{
			// A level-up dismissal queues the rate-us popup for the pending pass below.
			PopupRateUs.Pending = true;
		}
		
		show_pending_popups();
	}
	
	/// <summary>
	/// Called only from get&lt;T&gt;() on a cache miss. It registers the new popup under typeof(T).
	/// </summary>
	private T instantiate_popup<T>() where T : PopupBase
	{
		PopupBase popup = UIPrefabReferences.instantiate<T>(true);
		GameHelper.add_child_to_parent(popup.transform, m_popups_root);
		m_popups[typeof(T)] = popup;
		return popup as T;
	}

	#region Listeners

	private void on_load_game_state_started_event()
	{
		// Clears the stack and every pending request so nothing from the previous state shows. A
		// default LootEventData counts as "nothing pending" in PopupMysteryReward.show_if_pending.
		dismiss_all(null);
		PopupMachineComplete.Pending = false;
		PopupMysteryReward.PendingLootEventData = new LootEventData();
		PopupLevelUp.Pending = false;
		PopupMissions.Pending = false;
		PopupLoginReward.Pending = false;
		PopupStarterPack.Pending = false;
		PopupSaleCurrencyPremium.Pending = false;
		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options();
		PopupFacebookShare.PendingOptions = new PopupFacebookShare.Options();
	}
	
	private void on_level_change_listener(int level)
	{
		PopupLevelUp.Pending = true;
	}
	
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		// Only mystery-reward capsules queue that popup. Other loot is ignored here.
		if (loot_event_data.loot is LootCapsuleMysteryReward)
		{
			PopupMysteryReward.PendingLootEventData = loot_event_data;
		}
	}
	
	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		PopupMissions.Pending = true;
	}
	
	private void on_all_current_prize_lines_complete_listener()
	{
		PopupMachineComplete.Pending = true;
	}
	
	private void on_cross_promo_requested_listener()
	{
		PopupXPromo.Pending = true;
	}
	
	private void on_toast_dismiss_tweens_finished_listener(ToastBase toast)
	{
		show_pending_popups();
	}
	
	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		// The starter pack is queued only when limited currency reaches exactly 0. For example, a
		// change leaving 3 does nothing.
		if (resource_type == PlayerResourceType.CurrencyLimited && amount == 0)
		{
			PopupStarterPack.Pending = true;
			show_pending_popups();
		}
	}

	private void on_player_resource_overflow_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		// XP overflow is silent. Every other resource shows the maxed message.
		if (resource_type == PlayerResourceType.XP)
		{
			return;
		}
		get<PopupGenericMessage>().show("Error", string.Format("You've maxed your resource!\n\n{0}", StringDefinitions.build_description(resource_type, true)));
	}
	
	private void on_resource_remove_failed_listener(PlayerResourceType type, int delta)
	{
		// A failed prize-wheel spin removal shows nothing. Other types open the resource info
		// popup.
		if (type == PlayerResourceType.PrizeWheelSpin)
		{
			return;
		}
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupPlayerResourceInfo>().show(type);
	}
	
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		show_pending_popups();
	}
	
	private void on_active_sale_changed_listener(IIAPSale old_sale, IIAPSale new_sale)
	{
		// The seen flag resets when a sale ends, so the next sale shows its popup again.
		if (new_sale == null)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
		}
		else if (SaveSystem.get_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false) == false)
		{
			PopupSaleCurrencyPremium.Pending = true;
			
			// Shows the sale at once when no popup is up. Otherwise Pending waits for the next
			// pending pass.
			if (! is_active<PopupBase>())
			{
				PopupSaleCurrencyPremium.show_if_pending();
			}
		}
	}
	
	private void on_application_resume_listener(bool is_new_session_on_return)
	{
		// Returning to the app counts as the end of any redirect. The timeout loop stops on its
		// next tick.
		m_waiting_for_web_redirect = false;
		if (m_popup_stack.Count == 0)
		{
			toggle_faded_background(false);
		}
	}

	private void on_login_listener()
	{
		// Clears a stale seen flag when no sale is active at login.
		if (! IAPHelper.IsSaleActive)
		{
			SaveSystem.set_bool(POPUP_SALE_CURRENCY_PREMIUM_VIEWED_SAVE_KEY, false);
		}
		
		show_pending_popups();
	}
	
	private void on_login_reward_listener(LoginRewardSlot slot)
	{
		PopupLoginReward.Pending = true;
		show_pending_popups();
	}
	
	private void on_boost_offer_available_listener(BoostOffer offer)
	{
		// Viewing the offer raises BoostOffer.on_boost_offer_viewed_event, which
		// on_boost_offer_viewed_listener handles.
		offer.view();
	}

	private void on_boost_offer_viewed_listener(BoostOffer offer)
	{
		// Buying without asking needs the price at hand; otherwise the popup asks, and its decline
		// or time-out expires the offer so that the next one follows.
		if (PopupBoostOffer.is_accept_suppressed() && MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(offer.Product.Price))
		{
			offer.accept();
		}
		else
		{
			get<PopupBoostOffer>().show(offer);
		}
	}

	private void on_no_tapjoy_offers_completed_listener()
	{
		m_waiting_for_web_redirect = false;
		// A requester that handles the result takes over, and no resource-offer popup is queued.
		if (inform_web_redirect_requester(0))
		{
			return;
		}
		// A suppressed cancel message for this currency skips the failure options entirely.
		if (PopupPlayerResourceOffer.is_cancelled_suppressed(PlayerResourceType.CurrencyLimited))
		{
			return;
		}
		process_points(PlayerResourceType.CurrencyLimited, 0, PlayerResourceSource.Invalid);
	}

	private void on_tapjoy_spend_points_listener(int points)
	{
		m_waiting_for_web_redirect = false;
		if (inform_web_redirect_requester(points))
		{
			return;
		}
		// Points from the offer wall become limited currency with the AdOfferWall source.
		process_points(PlayerResourceType.CurrencyLimited, points, PlayerResourceSource.AdOfferWall);
	}
	
	private void on_video_aborted_listener()
	{
		m_waiting_for_web_redirect = false;
		if (inform_web_redirect_requester(0))
		{
			return;
		}
		if (PopupPlayerResourceOffer.is_cancelled_suppressed(PlayerResourceType.CurrencyPremium))
		{
			return;
		}
		// An aborted video queues a failure offer for premium currency unless that message is
		// suppressed.
		process_points(PlayerResourceType.CurrencyPremium, 0, PlayerResourceSource.Invalid);
	}
	
	private void on_video_completed_listener(int points)
	{
		m_waiting_for_web_redirect = false;
		// The requester receives the SDK's points. Otherwise the grant uses the A/B reward amount
		// rather than points.
		if (inform_web_redirect_requester(points))
		{
			return;
		}
		process_points(PlayerResourceType.CurrencyPremium, ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value, PlayerResourceSource.AdVideo);
	}
	
	/// <summary>
	/// Adds currency only for positive points, and always replaces the pending resource-offer
	/// options. For example, points 0 gives success false and amount 0 with no grant, while points
	/// 5 grants 5 and gives success true.
	/// </summary>
	private void process_points(PlayerResourceType resource_type, int points, PlayerResourceSource source)
	{
		if (points > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(resource_type, points, source);
		}
		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options
		{
			success = points > 0,
			resource_type = resource_type,
			amount = points
		};
	}
	
	private void editor_on_popup_confirmation_confirm_listener(string title, string message)
	{
		// Matches the exact strings used by show_tapjoy and show_video_provider. A confirm grants
		// 1 point through the same path as a real SDK callback.
		if (title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			on_tapjoy_spend_points_listener(1);
		}
		else if (title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			on_video_completed_listener(1);
		}
	}
	
	private void editor_on_popup_confirmation_decline_listener(string title, string message)
	{
		// A decline is treated like a real abort or "no offers completed" callback.
		if (title == "Offer Wall" && message == "Did you complete\nan offer?")
		{
			on_no_tapjoy_offers_completed_listener();
		}
		else if (title == "Video Ad" && message == "Did you watch\nthe video ad?")
		{
			on_video_aborted_listener();
		}
	}
	
	private void on_starter_pack_initialized_listener()
	{
		PopupStarterPack.Pending = true;
	}
	
	/// <summary>
	/// Subscribes every listener in this class. Until Start runs, no pending flags are set from
	/// game events.
	/// </summary>
	private void Start()
	{
		BoostManager.on_boost_offer_available_event += on_boost_offer_available_listener;
		BoostOffer.on_boost_offer_viewed_event += on_boost_offer_viewed_listener;
		GCVideoAds.on_video_aborted_event += on_video_aborted_listener;
		GCVideoAds.on_video_completed_event += on_video_completed_listener;
		GCTapjoy.on_no_tapjoy_offers_completed_event += on_no_tapjoy_offers_completed_listener;
		GCTapjoy.on_tapjoy_spend_points_event += on_tapjoy_spend_points_listener;
		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
		PopupConfirmation.editor_on_popup_confirmation_confirm_event += editor_on_popup_confirmation_confirm_listener;
		PopupConfirmation.editor_on_popup_confirmation_decline_event += editor_on_popup_confirmation_decline_listener;
		Player.on_level_increased_event += on_level_change_listener;
		PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
		PlayerResource.on_resource_overflow_event += on_player_resource_overflow_listener;
		PlayerResourceManager.on_resource_remove_failed_event += on_resource_remove_failed_listener;
		PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
		Mission.on_mission_complete_event += on_mission_complete_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;
		ToastBase.on_dismiss_tweens_finished_event += on_toast_dismiss_tweens_finished_listener;
		ToastCrossPromo.on_cross_promo_requested_event += on_cross_promo_requested_listener;
		IAPHelper.on_active_sale_changed_event += on_active_sale_changed_listener;
		LoginRewardManager.on_login_reward_event += on_login_reward_listener;
		Main.on_login_event += on_login_listener;
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		StarterPack.on_starter_pack_initialized_event += on_starter_pack_initialized_listener;
		SaveSystem.on_load_game_state_started_event += on_load_game_state_started_event;
	}

	private void Awake()
	{
		// Registers the singleton in Awake so other objects can reach PopupManager.Instance during
		// their Start.
		MonoBehaviourSingleton<PopupManager>.Instance = this;
	}
	
	#endregion
}
