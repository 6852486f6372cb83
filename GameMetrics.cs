/*
 * Turns game, interface, economy and social events into analytics records. On_setup subscribes a
 * private listener to each static event. Each listener maps its enum, type or object to fixed
 * metric strings through the lookup tables, builds a string dictionary of extra data and passes a
 * MetricEventData to track_event. Events tracked before the advertising ID arrives wait in a
 * static queue, which on_advertiser_id_obtained_listener initializes Metrics for and then drains
 * in order. Per-instance state links related listeners: screen show times feed exit durations, the
 * Update idle timer feeds grab timing, and claw-state snapshots and failure counts feed drop
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Awake registers this component as the shared instance. Listeners are attached only in on_setup,
/// so nothing is reported until on_setup has run.
/// </summary>
public class GameMetrics : MonoBehaviourSingleton<GameMetrics>
{
	/// <summary>
	/// First-level category strings, passed as the argument right after the event name in
	/// MetricEventData calls.
	/// </summary>
	private const string SUBTYPE_1_UI = "UI";
	private const string SUBTYPE_1_GRABBING = "Grabbing";
	private const string SUBTYPE_1_PROGRESSION = "Progression";
	private const string SUBTYPE_1_INVENTORY = "Inventory";
	private const string SUBTYPE_1_SHOP = "Shop";
	private const string SUBTYPE_1_FEEDBACK = "Feedback";
	private const string SUBTYPE_1_FACEBOOK = "Facebook";
	private const string SUBTYPE_1_ITEMS = "Items";
	private const string SUBTYPE_1_RESOURCES = "Resources";
	private const string SUBTYPE_1_FREE_OFFERS = "FreeOffers";
	private const string SUBTYPE_1_FUNNELS = "Funnels";

	/// <summary>
	/// Second-level category strings, passed as the third argument in the four-argument
	/// MetricEventData calls.
	/// </summary>
	private const string SUBTYPE_2_MYSTERY_BOX = "MysteryBox";
	private const string SUBTYPE_2_SALE_IMPRESSIONS = "SaleImpressions";
	private const string SUBTYPE_2_MISSIONS = "Missions";
	private const string SUBTYPE_2_COINS = "Coins";
	private const string SUBTYPE_2_TOASTS = "Toasts";
	private const string SUBTYPE_2_NAVIGATION = "Navigation";
	private const string SUBTYPE_2_HUD = "HUD";
	private const string SUBTYPE_2_FTUE = "FTUE";

	/// <summary>
	/// Keys for the AdditionalData dictionaries attached to events. All values stored under them
	/// are strings, so numbers are converted with ToString before being stored.
	/// </summary>
	private const string ID_DATA_KEY = "ID";
	private const string TIME_DATA_KEY = "Time";
	private const string TYPE_DATA_KEY = "Type";
	private const string SOURCE_DATA_KEY = "Source";
	private const string AMOUNT_DATA_KEY = "Amount";
	private const string GEMS_DATA_KEY = "Gems";
	private const string COINS_DATA_KEY = "Coins";
	private const string SPINS_DATA_KEY = "Spins";
	private const string BOOSTS_DATA_KEY = "Boost";
	private const string NAME_DATA_KEY = "Name";
	private const string MACHINE_DATA_KEY = "Machine";
	private const string REWARD_DATA_KEY = "Reward";
	private const string ATTRIBUTE_DATA_KEY = "Attribute";
	private const string LEVEL_DATA_KEY = "Level";
	private const string PRIZE_LINE_DATA_KEY = "PrizeLine";
	private const string TICKETS_DATA_KEY = "Tickets";
	private const string PACKAGE_DATA_KEY = "Package";
	private const string SALE_DATA_KEY = "Sale";
	private const string GRABS_DATA_KEY = "Grabs";

	/// <summary>
	/// Resource names used as event categories or reward names by the resource, prize wheel,
	/// notification and mystery reward listeners. A resource type missing from this table makes
	/// those listeners drop the event, or makes get_reward_metrics_name return null.
	/// CurrencyLimited maps to the same text as COINS_DATA_KEY.
	/// </summary>
	private static readonly Dictionary<PlayerResourceType, string> RESOURCE_NAME = new Dictionary<PlayerResourceType, string>()
	{
		{ PlayerResourceType.CurrencyLimited, "Coins" },
		{ PlayerResourceType.CurrencyPrimary, TICKETS_DATA_KEY },
		{ PlayerResourceType.CurrencyPremium, GEMS_DATA_KEY },
		{ PlayerResourceType.XP, "Exp" },
		{ PlayerResourceType.PrizeWheelSpin, SPINS_DATA_KEY }
	};

	/// <summary>
	/// Spawn sources that get a Spawn event. Objects spawned from any other source are not
	/// reported.
	/// </summary>
	private static readonly Dictionary<SpawnSource, string> SPAWN_SOURCE = new Dictionary<SpawnSource, string>()
	{
		{ SpawnSource.Normal, "Normal" },
		{ SpawnSource.ClawBonus, "ClawProc" },
		{ SpawnSource.PrizeLineProc, "PrizeLineProc" },
		{ SpawnSource.MissionAction, "MissionAction" },
		{ SpawnSource.MissionAssistance, "MissionAssistance" },
		{ SpawnSource.Tutorial, "Tutorial" }
	};

	/// <summary>
	/// Acquisition names for Collect events. Acquisition types not listed here produce no Collect
	/// event, although a claw or magnet collection still resets the failure streak before the
	/// lookup.
	/// </summary>
	private static readonly Dictionary<AcquisitionType, string> ACQUISITION_TYPE = new Dictionary<AcquisitionType, string>()
	{
		{ AcquisitionType.ClawGrab, "ClawCollection" },
		{ AcquisitionType.PrizeWheel, "PrizeWheel" },
		{ AcquisitionType.MissionReward, "MissionReward" },
		{ AcquisitionType.PowerRandomAcquisition, "RaptureCollection" },
		{ AcquisitionType.PowerTornado, "TornadoCollection" },
		{ AcquisitionType.PowerExplosion, "ExplosionCollection" },
		{ AcquisitionType.PowerLightning, "LightningCollection" },
		{ AcquisitionType.BoostMagnetClaw, "MagnetCollection" },
		{ AcquisitionType.MysteryReward, "MysteryReward" }
	};

	/// <summary>
	/// Boost names shared by the activation, offer impression, offer tap, offer purchase and boost
	/// purchase listeners. A boost type outside these three entries makes each of those listeners
	/// return without tracking.
	/// </summary>
	private static readonly Dictionary<BoostType, string> BOOST_NAME = new Dictionary<BoostType, string>()
	{
		{ BoostType.ResourceMultiplier, "ResourceDoubler" },
		{ BoostType.MagnetClaw, "MagnetClaw" },
		{ BoostType.FastRope, "FastClaw" }
	};

	/// <summary>
	/// Attribute names for ClawProc events raised through on_claw_proc_listener. Claw bonus types
	/// not listed here are ignored.
	/// </summary>
	private static readonly Dictionary<ClawBonusType, string> CLAW_BONUS_NAME = new Dictionary<ClawBonusType, string>()
	{
		{ ClawBonusType.PlayerResourceRandom, "ProcRandomResources" },
		{ ClawBonusType.BoostResourceMultiplier, "ProcDoublerBoost" },
		{ ClawBonusType.BoostMagnetClaw, "ProcMagnetBoost" },
		{ ClawBonusType.BoostFastRope, "ProcFastBoost" },
		{ ClawBonusType.Random, "ProcRandomPower" },
		{ ClawBonusType.PowerTornado, "ProcTornado" },
		{ ClawBonusType.PowerSpawnUncommonLoot, "ProcRareSpawn" },
		{ ClawBonusType.PowerExplosion, "ProcExplosion" },
		{ ClawBonusType.PowerAcquisitionRandom, "ProcMultipleCollection" },
		{ ClawBonusType.PowerLightning, "ProcLightning" }
	};

	/// <summary>
	/// Source names for Earned and Spent resource events. A change is reported only when both its
	/// resource type and this source are mapped.
	/// </summary>
	private static readonly Dictionary<PlayerResourceSource, string> PLAYER_RESOURCE_CHANGE_SOURCE = new Dictionary<PlayerResourceSource, string>()
	{
		{ PlayerResourceSource.Bin, "ItemCollection" },
		{ PlayerResourceSource.IAP, "IAP" },
		{ PlayerResourceSource.PrizeWheel, "PrizeWheel" },
		{ PlayerResourceSource.ClawBonus, "ClawProc" },
		{ PlayerResourceSource.SellClaw, "SellClaw" },
		{ PlayerResourceSource.SellPrize, "SellPrize" },
		{ PlayerResourceSource.ShopCurrencyPremium, "GemTransaction" },
		{ PlayerResourceSource.ShopCurrencyPrimary, "TicketShopTransaction" },
		{ PlayerResourceSource.Grab, "GrabPress" },
		{ PlayerResourceSource.GrabRefund, "GrabRefund" },
		{ PlayerResourceSource.ClawAttributeUpgrade, "ClawUpgrade" },
		{ PlayerResourceSource.LevelUpReward, "LevelUpReward" },
		{ PlayerResourceSource.Tutorial, "Tutorial" },
		{ PlayerResourceSource.PlayerActivatedRegen, "ManualCoinCollection" },
		{ PlayerResourceSource.Facebook, SUBTYPE_1_FACEBOOK },
		{ PlayerResourceSource.Mission, "MissionReward" },
		{ PlayerResourceSource.MissionSkip, "MissionSkip" },
		{ PlayerResourceSource.Login, "LoginReward" },
		{ PlayerResourceSource.Notifications, "Notifications" },
		{ PlayerResourceSource.AdVideo, "VideoAd" },
		{ PlayerResourceSource.AdOfferWall, "OfferWall" },
		{ PlayerResourceSource.MysteryReward, "MysteryRewardVideo" }
	};

	/// <summary>
	/// Lookup is by the tutorial's exact runtime type from GetType, so a subclass of a listed
	/// tutorial type does not match and produces no funnel event.
	/// </summary>
	private static readonly Dictionary<Type, string> TUTORIAL_METRICS = new Dictionary<Type, string>()
	{
		{ typeof(TutorialScreenMachine00), "EnterMachine" },
		{ typeof(TutorialHUDBottomGrab00), "1stGrab" },
		{ typeof(TutorialToastPrizeLine00), "1stPrize" },
		{ typeof(TutorialJoystick00), "MoveJoystick" },
		{ typeof(TutorialJoystick01), "MoveToPrize" },
		{ typeof(TutorialHUDBottomGrab01), "2ndGrab" },
		{ typeof(TutorialToastPrizeLine01), "2ndPrize" },
		{ typeof(TutorialFreePrizeWheelSpin00), "FreeSpin" },
		{ typeof(TutorialScreenPrizeWheel00), "PrizeWheelScreen" },
		{ typeof(TutorialScreenPrizeWheel01), "1stSpin" },
		{ typeof(TutorialCapsuleUnlock01), "UnlockBoost" },
		{ typeof(TutorialToastPrizeLine02), "1stPrizeLine" },
		{ typeof(TutorialScreenPrizeLines00), "PrizeScreen1" },
		{ typeof(TutorialScreenPrizeLines01), "PrizeScreen2" }
	};

	/// <summary>
	/// Static so events raised by any listener before initialization share one backlog, drained in
	/// on_advertiser_id_obtained_listener.
	/// </summary>
	private static Queue<MetricEventData> s_event_queue = new Queue<MetricEventData>();
	/// <summary>
	/// Set to true only in on_advertiser_id_obtained_listener and never reset here. Because it is
	/// static, every track_event caller sees the same state.
	/// </summary>
	private static bool s_metrics_initialized = false;

	/// <summary>
	/// Seconds of unpaused time accumulated in Update. It is read and reset to zero by each
	/// grab-attempt change.
	/// </summary>
	private float m_idle_grab_counter;
	/// <summary>
	/// Failed grabs since the last claw or magnet collection. Raised on each failed claw opening
	/// and copied into every DropItem event.
	/// </summary>
	private int m_consecutive_fails;
	/// <summary>
	/// Prize wheel spins made during the current visit to the wheel screen. Sent with
	/// ExitPrizeWheelScreen and then reset to zero.
	/// </summary>
	private int m_prize_wheel_spins;

	/// <summary>
	/// Time.time at which each screen type was last shown, keyed by the type's full name. The shop
	/// and plus-button listeners also write the ScreenShop entry, and dismiss reads it to compute
	/// the time spent.
	/// </summary>
	private Dictionary<string, float> m_screen_show_time = new Dictionary<string, float>();
	/// <summary>
	/// Objects held by the grip detector when the claw last started returning. The list is replaced
	/// on each WaitingForReturn state and read when a failed opening is reported.
	/// </summary>
	private List<WorldObject> m_grabbed_objects = new List<WorldObject>();

	/// <summary>
	/// Attaches every listener with +=. A second call would attach them all again, and each event
	/// would then be reported twice, so this should run once.
	/// </summary>
	public void on_setup()
	{
		// Subscribing to the advertiser ID event is wrapped so a failure there does not stop the
		// remaining subscriptions below; if it throws, the queue is never drained and events only
		// accumulate.
		try
		{
			DeviceUtilities.OnAdvertiserIDObtained += on_advertiser_id_obtained_listener;
		}
		catch(Exception)
		{

		}

		// Level load only updates the level stored on Metrics; a level increase also reports
		// LevelUp.
		Player.on_level_loaded_event += on_level_loaded_event_listener;
		Player.on_level_increased_event += on_level_increased_listener;

		Main.on_machine_setup_complete_event += on_machine_setup_listener;

		Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;

		// Show and dismiss work as a pair through m_screen_show_time: show stamps the start time
		// and dismiss subtracts it.
		ScreenBase.on_screen_show_event += on_screen_show_listener;
		ScreenBase.on_screen_dismiss_event += on_screen_dismiss_listener;

		// The shop button also stamps the shop start time, because ExitShopScreen needs it.
		HUDBottom.on_button_shop_clicked_event += on_button_shop_clicked_listener;
		HUDBottom.on_button_free_currency_limited_clicked_event += on_button_free_currency_limited_clicked_listener;
		HUDBottom.on_button_free_currency_premium_clicked_event += on_button_free_currency_premium_clicked_listener;

		// Both plus buttons stamp the shop start time as well.
		HUDTop.on_add_currency_limited_click_event += on_add_currency_limited_click_listener;
		HUDTop.on_add_currency_premium_click_event += on_add_currency_premium_click_listener;

		// Loot acquisition and prize wheel spins split the reporting of collected loot: wheel loot
		// is reported only from the spin listener.
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;

		ScreenPrizeWheel.on_prize_wheel_spin_event += on_prize_wheel_spin_listener;

		// Resource changes can produce two events here when the mystery reward follows the capsule
		// redirect.
		PlayerResource.on_resource_changed_event += on_resource_changed_listener;

		WorldObjectFactory.on_object_spawned_event += on_object_spawned_listener;

		// Claw state changes drive the grab snapshot and the DropItem reports; claw bonus procs
		// report separately as ClawProc.
		ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
		ClawBonusBase.on_claw_proc_event += on_claw_proc_listener;

		PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
		PrizeLineManager.on_all_current_prize_lines_complete_event += on_all_current_prize_lines_complete_listener;

		RewardLevelUnlockMachine.on_machine_unlocked_event += on_machine_unlocked_listener;

		Boost.on_boost_activated_event += on_boost_activated_listener;
		ToastPrizeLine.on_prize_line_toaster_activated_event += on_prize_line_toaster_activated_listener;

		// Offer availability, viewing and acceptance each report one toast event, named through
		// BOOST_NAME.
		BoostManager.on_boost_offer_available_event += on_boost_offer_available_listener;
		BoostOffer.on_boost_offer_accepted_event += on_boost_offer_accepted_listener;
		BoostOffer.on_boost_offer_viewed_event += on_boost_offer_viewed_listener;

		PopupBase.on_popup_show_event += on_popup_show_listener;
		PopupStarterPack.on_popup_starter_pack_shown_from_pending_event += on_popup_starter_pack_shown_from_pending_listener;

		LootPrize.on_prizes_sold_event += on_prizes_sold_listener;

		ClawInventory.on_claw_sold_event += on_claw_sold_listener;
		ClawInventory.on_claw_equiped_event += on_claw_equiped_listener;
		ClawSaveData.on_claw_upgraded_event += on_claw_upgraded_listener;

		ClawBonusPlayerResourceRandom.on_claw_resource_proc_event += on_claw_resource_proc_listener;

		// Boost purchases have their own listener. The general product listener reports only
		// currency product types.
		ProductStandardBoost.on_boost_purchased_event += on_boost_purchased_listener;
		ProductBase.on_purchased_event += on_product_purchased_listener;

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;

		Mission.on_mission_complete_event += on_mission_complete_listener;

		PopupSettings.on_feedback_click_event += on_feedback_click_listener;

		PopupRateUs.on_rate_us_clicked_event += on_rate_us_clicked_listener;

		GameNotificationManager.on_game_notification_processed_event += on_game_notification_processed_listener;

		GCVideoAds.on_video_completed_event += on_video_completed_listener;
		GCTapjoy.on_tapjoy_spend_points_event += on_tapjoy_spend_points_listener;

		PopupMysteryReward.on_mystery_reward_requested_event += on_mystery_reward_requested_listener;
		PopupMysteryReward.on_mystery_reward_declined_event += on_mystery_reward_declined_listener;

		GCFacebookManager.on_login_complete_event += on_login_complete_listener;
		GCFacebookManager.on_app_request_completed_event += on_app_request_completed_listener;
		SocialManager.on_highest_app_user_friend_count_changed_event += on_highest_app_user_friend_count_changed_listener;
		SocialManager.on_post_to_feed_event += on_post_to_feed_listener;
	}

	/// <summary>
	/// Every event passes through here. Until the advertising ID has been obtained, events wait in
	/// a static queue, so nothing tracked before initialization is lost; the queue has no size
	/// limit.
	/// </summary>
	public static void track_event(MetricEventData data)
	{
		// The flag decides whether the event is sent now or kept for later. After initialization
		// each event is logged in debug builds and then handed straight to Metrics.
		if(s_metrics_initialized)
		{
			log(data);
			Metrics.track_event(data);
		}
		else
		{
			// The queued object is the same instance the caller passed in; it is sent later
			// unchanged by this class.
			s_event_queue.Enqueue(data);
		}
	}

	#region helpers
	/// <summary>
	/// Extends the resource-multiplier boost key with the resource type's integer value. For
	/// example, if ResourceMultiplier is 0 and the type value is 2, this gives
	/// "Metrics::Boost[00]::SignificantEvents::PlayerResourceType2".
	/// </summary>
	private string get_significant_resource_multiplier_boost_event_save_key(PlayerResourceType type)
	{
		return get_significant_boost_event_save_key(BoostType.ResourceMultiplier) + "::PlayerResourceType" + ((int)type).ToString();
	}

	private string get_significant_boost_event_save_key(BoostType type)
	{
		// Boost index padded to two digits: type 3 gives "Metrics::Boost[03]::SignificantEvents".
		return "Metrics::Boost[" + ((int)type).ToString("00") + "]::SignificantEvents";
	}

	/// <summary>
	/// Compiled in only for DEBUG or editor builds; calls vanish elsewhere, so arguments must not
	/// carry side effects.
	/// </summary>
	[Conditional("DEBUG")]
	[Conditional("UNITY_EDITOR")]
	private static void log(MetricEventData data)
	{
		// The text is built from the inside out. The event name and optional value come first,
		// then the tertiary, secondary and primary types are each prepended, so the result reads
		// primary/secondary/tertiary/name. For example, primary "UI", secondary "HUD" and name
		// "ShopButtonPressed" with no value give "UI/HUD/ShopButtonPressed".
		string output = data.EventName;

		// int.MaxValue marks an event without a value.
		if(data.Value != int.MaxValue)
		{
			output += ": " + data.Value;
		}

		if(!string.IsNullOrEmpty(data.TertiaryType))
		{
			output = data.TertiaryType + "/" + output;
		}

		if(!string.IsNullOrEmpty(data.SecondaryType))
		{
			output = data.SecondaryType + "/" + output;
		}

		if(!string.IsNullOrEmpty(data.PrimaryType))
		{
			output = data.PrimaryType + "/" + output;
		}

		output = "GameMetics: New Event - " + output;

		// Each extra pair is appended as " {Key: Value} " inside brackets. Events with a null or
		// empty dictionary get no bracket section.
		if(data.AdditionalData != null && data.AdditionalData.Count > 0)
		{
			output += " [ ";

			foreach(KeyValuePair<string, string> pair in data.AdditionalData)
			{
				output += " {" + pair.Key + ": " + pair.Value + "} ";
			}

			output += " ]";
		}

		// Unity's console shows rich-text colour tags, so editor output is tinted; device logs get
		// the plain text.
		if(Application.isEditor)
		{
			output = "<color=olive>" + output + "</color>";
		}

		UnityEngine.Debug.Log(output);
	}

	/// <summary>
	/// Names the loot behind a world object by checking its LootReference.
	/// </summary>
	private string get_loot_type_name(WorldObject obj)
	{
		return get_loot_type_name(obj.LootReference);
	}

	/// <summary>
	/// Type checks run in order and the first match wins. Loot of any other type gives an empty
	/// string, not null.
	/// </summary>
	private string get_loot_type_name(LootBase loot)
	{
		string name = string.Empty;

		if(loot is LootPrize)
		{
			name = "Prize";
		}
		else if(loot is LootCapsule)
		{
			name = "Capsule";
		}
		else if(loot is LootPrizeWheelResource)
		{
			name = "PrizeWheelResource";
		}

		return name;
	}

	/// <summary>
	/// Resource rewards give their mapped resource name, any-prize rewards give "AnyPrize", and
	/// loot rewards give their own loot ID. The result is stored as a dictionary value by the
	/// mystery reward listeners, so both null and empty names reach the event.
	/// </summary>
	private string get_reward_metrics_name(RewardBase reward)
	{
		if(reward is RewardResource)
		{
			RewardResource reward_resource = reward as RewardResource;

			string resource_metrics_name = null;
			if(!RESOURCE_NAME.TryGetValue(reward_resource.ResourceType, out resource_metrics_name))
			{
				return null;
			}

			return resource_metrics_name;
		}
		else if(reward is RewardAnyPrize)
		{
			return "AnyPrize";
		}
		else if(reward is RewardLoot)
		{
			return ((RewardLoot)reward).LootID;
		}

		// Unknown reward types yield an empty name; a RewardResource with an unmapped type yields
		// null.
		return string.Empty;
	}

	/// <summary>
	/// Pairs with get_reward_metrics_name for mystery reward events. A resource reward of 50 gives
	/// "50"; every other reward gives "1".
	/// </summary>
	private string get_reward_metrics_value(RewardBase reward)
	{
		RewardResource reward_resource = reward as RewardResource;

		if(reward_resource != null)
		{
			return reward_resource.Amount.ToString();
		}

		// Non-resource rewards count as one item.
		return "1";
	}
	#endregion

	#region listeners

	private void on_level_loaded_event_listener(int level)
	{
		// The level is narrowed to a byte; levels above 255 wrap around, e.g. 256 becomes 0.
		Metrics.global_event_level = (byte)level;
	}

	/// <summary>
	/// Updates the level stored on Metrics in the same way as on load, then reports LevelUp with no
	/// extra data.
	/// </summary>
	private void on_level_increased_listener(int level)
	{
		Metrics.global_event_level = (byte)level;
		track_event(new MetricEventData("LevelUp", SUBTYPE_1_PROGRESSION));
	}

	/// <summary>
	/// One dictionary is shared by all branches. The A/B state name is chosen by the matching
	/// screen type, and the shop gets an A/B state but no show event.
	/// </summary>
	private void on_screen_show_listener(ScreenBase screen)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();

		// Stays null for screen types not checked below; in that case no A/B state change happens.
		string update_abtest_state = null;

		if(screen is ScreenPrizeLines)
		{
			additional_data[MACHINE_DATA_KEY] = (screen as ScreenPrizeLines).MachineType.ToString();
			track_event(new MetricEventData("EnterPrizeScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest_state = "Prizes";
		}
		else if(screen is ScreenClaws)
		{
			additional_data[AMOUNT_DATA_KEY] = MonoBehaviourSingleton<ClawInventory>.Instance.Claws.Count.ToString();
			track_event(new MetricEventData("EnterClawScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest_state = "Claws";
		}
		else if(screen is ScreenMachines)
		{
			track_event(new MetricEventData("EnterMachineSelectionScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION));

			update_abtest_state = "Main";
		}

		// Separate if rather than else-if, so a screen matching an earlier type could also be
		// reported here; with distinct screen types only one branch fires.
		if(screen is ScreenPrizeWheel)
		{
			additional_data[SPINS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.PrizeWheelSpin).ToString();
			track_event(new MetricEventData("EnterPrizeWheelScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest_state = "Wheel";
		}

		if(screen is ScreenShop)
		{
			update_abtest_state = SUBTYPE_1_SHOP;
		}

		// Keyed by the concrete type name, so showing the same screen type again overwrites the
		// earlier start time.
		m_screen_show_time[screen.GetType().ToString()] = Time.time;

		// The show time is stamped before this point for every screen, tracked or not.
		if(!string.IsNullOrEmpty(update_abtest_state))
		{
			ABTestManager.advance_to_state(update_abtest_state);
		}
	}

	/// <summary>
	/// Prize, claw and shop screens report seconds spent, the prize wheel reports spins instead of
	/// time, and the machine selection screen reports nothing. All of these then return the A/B
	/// state to the current machine.
	/// </summary>
	private void on_screen_dismiss_listener(ScreenBase screen)
	{
		string screen_type = screen.GetType().ToString();
		// Assumes a show time was recorded for this screen type; a dismiss with no matching show
		// or HUD click throws KeyNotFoundException. Time is whole seconds, truncated: shown at
		// 12.4 s, dismissed at 20.9 s gives 8.
		int time_spent = (int)(Time.time - m_screen_show_time[screen_type]);

		Dictionary<string, string> additional_data = new Dictionary<string, string>();

		bool update_abtest = false;

		if(screen is ScreenPrizeLines)
		{
			additional_data[MACHINE_DATA_KEY] = (screen as ScreenPrizeLines).MachineType.ToString();
			additional_data[TIME_DATA_KEY] = time_spent.ToString();
			track_event(new MetricEventData("ExitPrizeScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest = true;
		}
		else if(screen is ScreenClaws)
		{
			additional_data[TIME_DATA_KEY] = time_spent.ToString();
			track_event(new MetricEventData("ExitClawScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest = true;
		}
		else if(screen is ScreenShop)
		{
			additional_data[TIME_DATA_KEY] = time_spent.ToString();
			track_event(new MetricEventData("ExitShopScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			update_abtest = true;
		}
		else if(screen is ScreenPrizeWheel)
		{
			// The spin count is read before being reset, so the next wheel visit starts again from
			// zero.
			additional_data[SPINS_DATA_KEY] = m_prize_wheel_spins.ToString();
			track_event(new MetricEventData("ExitPrizeWheelScreen", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

			m_prize_wheel_spins = 0;

			update_abtest = true;
		}
		else if(screen is ScreenMachines)
		{
			// Machine selection sends no exit event but still restores the machine A/B state.
			update_abtest = true;
		}
		else if(screen is ScreenShop)
		{
			update_abtest = true;
		}

		// After leaving a tracked screen, the A/B test state returns to the current machine, named
		// by its display name with spaces removed.
		if(update_abtest && MachineManager.CurrentMachine != null)
		{
			// The A/B state is skipped when no machine is current. For example, a display name
			// "Big Top" gives the state "BigTop", because Replace with a null replacement removes
			// every space.
			ABTestManager.advance_to_state(MachineManager.CurrentMachine.DisplayName.Replace(" ", null));
		}
	}

	/// <summary>
	/// Reports entering a machine with its prize-line progress and switches the A/B state to that
	/// machine. A machine whose total prize-line count is zero or less gets neither the event nor
	/// the state change.
	/// </summary>
	private void on_machine_setup_listener(Machine machine)
	{
		int filled;
		int total;
		// Both counts come from PrizeLineManager for this machine's type, through out parameters.
		MonoBehaviourSingleton<PrizeLineManager>.Instance.get_prize_line_status(machine.MachineType, out filled, out total);

		if(total <= 0)
		{
			return;
		}

		// Percentage of filled prize lines, truncated: 3 of 8 filled gives 37. The total <= 0
		// check above avoids division by zero.
		int progress = (int)(((float)filled / total) * 100);

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[MACHINE_DATA_KEY] = machine.MachineType.ToString();
		additional_data["Progress"] = progress.ToString();

		track_event(new MetricEventData("EnterMachine", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));

		// Uses the same space-stripped display name as the dismiss listener, so both paths set
		// matching A/B states.
		ABTestManager.advance_to_state(machine.DisplayName.Replace(" ", null));
	}

	/// <summary>
	/// Both reports below run for any change, whatever the sign or size of delta.
	/// </summary>
	private void on_grab_attempts_changed_listener(int delta)
	{
		// Depleted is reported when the player can no longer afford another grab on the current
		// machine after this change.
		if(MachineManager.CurrentMachine != null && !MonoBehaviourSingleton<PlayerResourceManager>.Instance.has_amount(MachineManager.CurrentMachine.GrabAttemptCost))
		{
			Dictionary<string, string> additional_data = new Dictionary<string, string>();
			additional_data[MACHINE_DATA_KEY] = MachineManager.CurrentMachineType.ToString();

			// The third argument is the literal "Coins", so Depleted sits under Resources/Coins
			// with the machine type attached.
			track_event(new MetricEventData("Depleted", SUBTYPE_1_RESOURCES, "Coins", additional_data));
		}

		// Idle time since the previous grab in tenths of a second, truncated: 4.56 s becomes 45.
		// The counter is reset so the next grab measures from now.
		int time = (int)(m_idle_grab_counter * 10);
		m_idle_grab_counter = 0;

		Dictionary<string, string> grab_data = new Dictionary<string, string>();
		grab_data[TIME_DATA_KEY] = time.ToString();

		track_event(new MetricEventData("ActivateGrab", SUBTYPE_1_GRABBING, grab_data));
	}

	private void on_button_shop_clicked_listener()
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[GEMS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();

		track_event(new MetricEventData("ShopButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional_data));

		// The shop opens from this button without passing through on_screen_show_listener's timing
		// for ExitShopScreen, so the start time is stamped here; the two plus-button listeners do
		// the same.
		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}

	private void on_button_free_currency_limited_clicked_listener()
	{
		// Free-offer taps carry no extra data.
		track_event(new MetricEventData("TapFreeCoinsButton", SUBTYPE_1_FREE_OFFERS));
	}

	private void on_button_free_currency_premium_clicked_listener()
	{
		track_event(new MetricEventData("TapFreeGemsButton", SUBTYPE_1_FREE_OFFERS));
	}

	private void on_add_currency_limited_click_listener()
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[COINS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyLimited).ToString();

		track_event(new MetricEventData("CoinPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional_data));

		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}

	private void on_add_currency_premium_click_listener()
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[GEMS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();

		track_event(new MetricEventData("GemPlusButtonPressed", SUBTYPE_1_UI, SUBTYPE_2_HUD, additional_data));

		m_screen_show_time[typeof(ScreenShop).ToString()] = Time.time;
	}

	/// <summary>
	/// The ID comes from the spawned object's loot reference, so every reported spawn is expected
	/// to have one.
	/// </summary>
	private void on_object_spawned_listener(WorldObject obj)
	{
		string spawn_type = null;
		if(!SPAWN_SOURCE.TryGetValue(obj.SpawnSource, out spawn_type))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[SOURCE_DATA_KEY] = spawn_type;
		// Spawns whose source is not in SPAWN_SOURCE have already returned before this point.
		additional_data[ID_DATA_KEY] = obj.LootReference.UniqueID;

		track_event(new MetricEventData("Spawn", SUBTYPE_1_ITEMS, additional_data));
	}

	private void on_resource_changed_listener(PlayerResourceType type, int new_value, int delta, PlayerResourceSource source)
	{
		// Convert from one to the other
		string resource_name = null;
		// Resource types or sources missing from the lookup tables are silently not reported.
		if(!RESOURCE_NAME.TryGetValue(type, out resource_name))
		{
			return;
		}

		// Convert from one to the other
		string resource_change_source = null;
		if(!PLAYER_RESOURCE_CHANGE_SOURCE.TryGetValue(source, out resource_change_source))
		{
			return;
		}

		// A zero delta is reported as Earned with amount 0; Amount is always the absolute value,
		// so direction is carried only by the event name.
		string action = delta >= 0 ? "Earned" : "Spent";

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[SOURCE_DATA_KEY] = resource_change_source;
		// Only the magnitude is stored: a delta of -5 becomes a Spent event with Amount "5", and
		// +5 becomes Earned with "5".
		additional_data[AMOUNT_DATA_KEY] = Mathf.Abs(delta).ToString();

		track_event(new MetricEventData(action, SUBTYPE_1_RESOURCES, resource_name, additional_data));

		// A mystery reward credited after the capsule redirect also produces a VideoCompleted
		// event, in addition to the Earned event above.
		if(source == PlayerResourceSource.MysteryReward && GameHelper.LastWebRedirectSource == WebRedirectSource.CapsuleMysteryReward)
		{
			Dictionary<string, string> video_offer_completed_data = new Dictionary<string, string>();
			video_offer_completed_data[REWARD_DATA_KEY] = resource_name;
			video_offer_completed_data[AMOUNT_DATA_KEY] = Mathf.Abs(delta).ToString();

			track_event(new MetricEventData("VideoCompleted", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, video_offer_completed_data));
		}
	}

	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		// Prize wheel loot is reported by on_prize_wheel_spin_listener, so it is skipped here to
		// avoid a duplicate Collect.
		if(loot_event_data.acquisition_type == AcquisitionType.PrizeWheel)
		{
			// Handled in on_prize_wheel_spin_listener()
			return;
		}
		else if(loot_event_data.acquisition_type == AcquisitionType.ClawGrab || loot_event_data.acquisition_type == AcquisitionType.BoostMagnetClaw)
		{
			// A successful claw or magnet collection ends the failure streak used in DropItem
			// events.
			m_consecutive_fails = 0;
		}

		// The streak reset above happens before this lookup, so it applies even if the acquisition
		// type has no mapped name.
		string acquisition_name = null;
		if(!ACQUISITION_TYPE.TryGetValue(loot_event_data.acquisition_type, out acquisition_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = acquisition_name;
		additional_data[ID_DATA_KEY] = loot_event_data.loot.UniqueID;
		// grabs_elapsed is sent as provided by the loot event.
		additional_data[GRABS_DATA_KEY] = loot_event_data.grabs_elapsed.ToString();

		track_event(new MetricEventData("Collect", SUBTYPE_1_ITEMS, additional_data));
	}

	/// <summary>
	/// Reports one PrizeWheelSpin per supported loot type. Prizes are named by their unique ID,
	/// resources by name with their reward amount, and claw capsules as "Claw". Prizes and claws
	/// report an amount of 1.
	/// </summary>
	private void on_prize_wheel_spin_listener(LootBase loot, bool free_spin)
	{
		int amount = 1;
		string collection_type = null;

		// Spins are counted per prize wheel screen visit and reset when the screen is dismissed.
		m_prize_wheel_spins++;

		if(loot is LootPrize)
		{
			LootPrize loot_prize = (LootPrize)loot;
			collection_type = loot_prize.UniqueID;
		}
		else if(loot is LootPrizeWheelResource)
		{
			LootPrizeWheelResource loot_prize_wheel_resource = (LootPrizeWheelResource)loot;
			RewardResource reward_resource = loot_prize_wheel_resource.AcquisitionReward;

			string resource_name = "Jackpot";
			// Gems are always reported as "Jackpot"; other resource types use their mapped name,
			// and unmapped ones drop the event. The spin is still counted in m_prize_wheel_spins
			// even when no event is sent.
			if(reward_resource.ResourceType != PlayerResourceType.CurrencyPremium && !RESOURCE_NAME.TryGetValue(reward_resource.ResourceType, out resource_name))
			{
				return;
			}

			collection_type = resource_name;
			// Replaces the default amount of 1 with the resource reward's amount; for example, a
			// 200-ticket slice reports Amount "200".
			amount = reward_resource.Amount;
		}
		else if(loot is LootCapsuleClaw)
		{
			collection_type = "Claw";
		}
		else
		{
			// Loot of any other type returns here after the spin has already been counted.
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// free_spin decides Free or Paid, so the same loot reports differently depending on how
		// the spin was paid for.
		additional_data[TYPE_DATA_KEY] = free_spin ? "Free" : "Paid";
		additional_data[REWARD_DATA_KEY] = collection_type;
		additional_data[AMOUNT_DATA_KEY] = amount.ToString();

		track_event(new MetricEventData("PrizeWheelSpin", SUBTYPE_1_UI, additional_data));
	}

	private void on_claw_state_change_listener(ClawState claw_state)
	{
		if(claw_state == ClawState.WaitingForReturn)
		{
			// Snapshot of what the grip detector holds as the claw starts returning; a copy so
			// later changes to the detector's list do not alter what is reported on drop.
			m_grabbed_objects = new List<WorldObject>(ClawManager.Current.GripDetector.Collisions);
		}

		// Opening while the rope is not at the bin counts as a failed grab: every object held at
		// the snapshot is reported as dropped, each with the same running failure count.
		if(claw_state == ClawState.Opening && MonoBehaviourSingleton<Rope>.Instance.State == RopeState.WaitingAtBin)
		{
			// The count rises even when the snapshot is empty, in which case no DropItem is sent.
			// Two failed openings after a collection give Failures "1" and then "2".
			m_consecutive_fails++;

			foreach(WorldObject item in m_grabbed_objects)
			{
				// Objects may have been destroyed since the snapshot, leaving null entries.
				if(item == null)
				{
					continue;
				}

				Dictionary<string, string> additional_data = new Dictionary<string, string>();
				additional_data[ID_DATA_KEY] = item.LootReference.UniqueID;
				additional_data["Failures"] = m_consecutive_fails.ToString();

				track_event(new MetricEventData("DropItem", SUBTYPE_1_GRABBING, additional_data));
			}
		}
	}

	/// <summary>
	/// Only experience, ticket and coin procs are reported. Any other resource type leaves
	/// reward_type null and returns.
	/// </summary>
	private void on_claw_resource_proc_listener(PlayerResourceType resource_type, int amount, int attribute_level)
	{
		string reward_type = null;

		switch(resource_type)
		{
			case PlayerResourceType.XP:
			{
				reward_type = "ProcBonusExp";
				break;
			}
			case PlayerResourceType.CurrencyPrimary:
			{
				reward_type = "ProcBonusTickets";
				break;
			}
			case PlayerResourceType.CurrencyLimited:
			{
				reward_type = "ProcBonusCoins";
				break;
			}
		}

		if(string.IsNullOrEmpty(reward_type))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[ATTRIBUTE_DATA_KEY] = reward_type;
		additional_data[LEVEL_DATA_KEY] = attribute_level.ToString();

		// Uses the same event name and category as on_claw_proc_listener. The two differ only in
		// their Attribute values, which here are the ProcBonus names.
		track_event(new MetricEventData("ClawProc", SUBTYPE_1_GRABBING, additional_data));
	}

	private void on_claw_proc_listener(ClawBonusBase claw_bonus)
	{
		string claw_bonus_name = null;
		if(!CLAW_BONUS_NAME.TryGetValue(claw_bonus.ClawBonusType, out claw_bonus_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[ATTRIBUTE_DATA_KEY] = claw_bonus_name;
		additional_data[LEVEL_DATA_KEY] = claw_bonus.Level.ToString();

		track_event(new MetricEventData("ClawProc", SUBTYPE_1_GRABBING, additional_data));
	}

	/// <summary>
	/// The machine comes from the current machine, not from the prize line. The prize line's
	/// display name is sent with its spaces removed, and its level is sent as the rank.
	/// </summary>
	private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[MACHINE_DATA_KEY] = MachineManager.CurrentMachineType.ToString();
		additional_data[PRIZE_LINE_DATA_KEY] = prize_line.DisplayName.Replace(" ", null);
		additional_data["Rank"] = prize_line.Level.ToString();

		track_event(new MetricEventData("PrizeLineCompleted", SUBTYPE_1_PROGRESSION, additional_data));
	}

	private void on_all_current_prize_lines_complete_listener()
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[MACHINE_DATA_KEY] = MachineManager.CurrentMachineType.ToString();

		// Sent with only the current machine type attached.
		track_event(new MetricEventData("MachineCompleted", SUBTYPE_1_PROGRESSION, additional_data));
	}

	private void on_machine_unlocked_listener(MachineType type)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[MACHINE_DATA_KEY] = type.ToString();

		// The unlocked machine type is taken from the event argument, not from the current
		// machine.
		track_event(new MetricEventData("MachineUnlocked", SUBTYPE_1_PROGRESSION, additional_data));
	}

	private void on_boost_activated_listener(Boost boost, BoostActivationType activation_type, float time_added)
	{
		string boost_name = null;
		if(!BOOST_NAME.TryGetValue(boost.BoostType, out boost_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = boost_name;
		// Added time is rounded up to whole seconds: 2.1 gives "3", and 5.0 stays "5".
		additional_data[TIME_DATA_KEY] = Mathf.CeilToInt(time_added).ToString();

		track_event(new MetricEventData("BoostActivated", SUBTYPE_1_ITEMS, additional_data));
	}

	private void on_prize_line_toaster_activated_listener(PrizeLine prize_line)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[PRIZE_LINE_DATA_KEY] = prize_line.DisplayName.Replace(" ", null);

		// The prize line name is stripped of spaces, matching PrizeLineCompleted.
		track_event(new MetricEventData("TapPrizeLineToast", SUBTYPE_1_UI, SUBTYPE_2_NAVIGATION, additional_data));
	}

	private void on_boost_offer_available_listener(BoostOffer boost_offer)
	{
		string boost_name = null;
		if(!BOOST_NAME.TryGetValue(boost_offer.BoostType, out boost_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = boost_name;

		track_event(new MetricEventData("BoostOfferImpression", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional_data));
	}

	private void on_boost_offer_viewed_listener(BoostOffer offer)
	{
		string boost_name = null;
		if(!BOOST_NAME.TryGetValue(offer.BoostType, out boost_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = boost_name;

		track_event(new MetricEventData("TapBoostOffer", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional_data));
	}

	private void on_boost_offer_accepted_listener(BoostOffer offer)
	{
		string boost_name = null;
		if(!BOOST_NAME.TryGetValue(offer.BoostType, out boost_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = boost_name;
		// Gems holds the offer product's price amount, not the player's balance.
		additional_data[GEMS_DATA_KEY] = offer.Product.Price.ChangeAmount.ToString();

		track_event(new MetricEventData("PurchaseBoostOffer", SUBTYPE_1_UI, SUBTYPE_2_TOASTS, additional_data));
	}

	private void on_popup_show_listener(PopupBase popup)
	{
		if(popup is PopupSaleCurrencyPremium)
		{
			// Other popup types raise no event here; starter packs shown from the pending state
			// report through their own listener.
			track_event(new MetricEventData("SalePopUp", SUBTYPE_1_UI, SUBTYPE_2_SALE_IMPRESSIONS));
		}
		else if(popup is PopupMysteryReward)
		{
			track_event(new MetricEventData("PopUpImpression", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX));
		}
	}

	private void on_popup_starter_pack_shown_from_pending_listener ()
	{
		track_event(new MetricEventData("StarterPackPopUp", SUBTYPE_1_UI, SUBTYPE_2_SALE_IMPRESSIONS));
	}

	private void on_prizes_sold_listener(LootPrize prize, int count)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[MACHINE_DATA_KEY] = prize.MachineType.ToString();
		additional_data["Prize"] = prize.UniqueID;
		// Total tickets for the sale: sell value 5 times count 3 gives 15.
		additional_data[TICKETS_DATA_KEY] = (prize.SellValue.ChangeAmount * count).ToString();

		track_event(new MetricEventData("SellPrize", SUBTYPE_1_INVENTORY, additional_data));
	}

	private void on_claw_sold_listener(ClawSaveData claw_save_data)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// The ticket value is computed by ClawHelper from the sold claw's save data.
		additional_data[TICKETS_DATA_KEY] = MonoBehaviourSingleton<ClawHelper>.Instance.get_sell_value(claw_save_data).ChangeAmount.ToString();

		track_event(new MetricEventData("SellClaw", SUBTYPE_1_INVENTORY, additional_data));
	}

	private void on_claw_equiped_listener(ClawSaveData current, ClawSaveData previous)
	{
		// Neither the new nor the previous claw is included; only the fact of equipping is
		// reported.
		track_event(new MetricEventData("EquipClaw", SUBTYPE_1_INVENTORY));
	}

	private void on_claw_upgraded_listener(ClawSaveData claw_save_data, ClawAttribute[] upgraded_attributes)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// Sends the claw's level as read from the save data passed with the upgrade event.
		additional_data[LEVEL_DATA_KEY] = claw_save_data.Level.ToString();

		track_event(new MetricEventData("UpgradeClaw", SUBTYPE_1_INVENTORY, additional_data));
	}

	private void on_product_purchased_listener(ProductBase product)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();

		ProductStandardCurrencyLimited iap_standard_limited = product as ProductStandardCurrencyLimited;
		if(iap_standard_limited != null)
		{
			// The package label is "Tier" followed by the variant's integer value; a variant with
			// value 2 gives "Tier2".
			additional_data[PACKAGE_DATA_KEY] = "Tier" + ((int)iap_standard_limited.ProductVariant).ToString();
			// Adds the price back to the current balance, giving the balance before the purchase
			// if the price has already been deducted.
			additional_data[GEMS_DATA_KEY] = (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(iap_standard_limited.Price.ResourceType) + iap_standard_limited.Price.ChangeAmount).ToString();
			additional_data[COINS_DATA_KEY] = iap_standard_limited.Amount.ToString();

			track_event(new MetricEventData("PurchaseCoins", SUBTYPE_1_SHOP, additional_data));
		}

		// Type checks are independent ifs and share one dictionary, so a product matching several
		// types would carry earlier keys into later events.
		ProductIAPCurrencyLimited iap_limited = product as ProductIAPCurrencyLimited;
		if(iap_limited != null)
		{
			// The sale flag is stored as a bool string, "True" or "False".
			additional_data[SALE_DATA_KEY] = iap_limited.IsOnSale.ToString();
			additional_data[PACKAGE_DATA_KEY] = "Variant" + ((int)iap_limited.ProductVariant).ToString();
			// Coins is the player's current coin balance when the purchase event is handled.
			additional_data[COINS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyLimited).ToString();

			track_event(new MetricEventData("PurchaseCoins", SUBTYPE_1_SHOP, additional_data));
		}

		ProductIAPCurrencyPremium iap_premium = product as ProductIAPCurrencyPremium;
		if(iap_premium != null)
		{
			// Variants from PackOne upward are reported as starter packs. The gem count
			// subtracts the purchased amount, giving the balance before the purchase if it has
			// already been credited.
			if(iap_premium.ProductVariant >= ProductIAPCurrencyPremium.Variant.PackOne)
			{
				additional_data[GEMS_DATA_KEY] = (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium) - iap_premium.Amount).ToString();
				track_event(new MetricEventData("PurchaseStarterPack", SUBTYPE_1_SHOP, additional_data));
			}
			else
			{
				additional_data[SALE_DATA_KEY] = iap_premium.IsOnSale.ToString();
				additional_data[PACKAGE_DATA_KEY] = "Variant" + ((int)iap_premium.ProductVariant).ToString();
				// For non-starter gem packs, Gems is the current balance as read, without any
				// adjustment.
				additional_data[GEMS_DATA_KEY] = MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(PlayerResourceType.CurrencyPremium).ToString();

				track_event(new MetricEventData("PurchaseGems", SUBTYPE_1_SHOP, additional_data));
			}
		}
	}

	private void on_boost_purchased_listener(ProductStandardBoost product)
	{
		string boost_name = null;
		if(!BOOST_NAME.TryGetValue(product.BoostType, out boost_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[BOOSTS_DATA_KEY] = boost_name;
		// Uses the same price add-back as PurchaseCoins, so with a price of 20 and a balance of 80
		// after payment, Gems reports "100".
		additional_data[GEMS_DATA_KEY] = (MonoBehaviourSingleton<PlayerResourceManager>.Instance.get_amount(product.Price.ResourceType) + product.Price.ChangeAmount).ToString();
		// Time is the boost's IAP activation duration from BoostManager, not a value taken from
		// the product.
		additional_data[TIME_DATA_KEY] = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(product.BoostType).ActivationDurationIAP.ToString();

		track_event(new MetricEventData("PurchaseBoost", SUBTYPE_1_SHOP, additional_data));
	}

	private void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		string metric_name = null;
		if(!TUTORIAL_METRICS.TryGetValue(tutorial.GetType(), out metric_name))
		{
			return;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// Total play time rounded up to whole seconds: 61.2 gives "62".
		additional_data[TIME_DATA_KEY] = Mathf.CeilToInt(Main.PlayTimeSeconds).ToString();

		track_event(new MetricEventData(metric_name, SUBTYPE_1_FUNNELS, SUBTYPE_2_FTUE, additional_data));
	}

	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		// A mission counts as preset when a linear generator in MissionManager has a matching
		// unique generator ID; otherwise it counts as generated.
		LinearMissionGenerator generator = MonoBehaviourSingleton<MissionManager>.Instance.LinearMissionGenerators.FirstOrDefault(x => x.UniqueGeneratorID == mission.UniqueGeneratorID);

		// predefined missions: LinearMissionGenerator
		string mission_type = generator != null ? "Preset" : "Generated";
		string mission_event = force_skipped ? "Skipped" : "Completed";

		int number;
		// Uses the first run of digits in the generator ID: "Daily12Task3" gives 12. With no
		// digits, int.MaxValue stands in.
		if(!int.TryParse(Regex.Match(mission.UniqueGeneratorID, @"\d+").Value, out number))
		{
			number = int.MaxValue;
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[TYPE_DATA_KEY] = mission_type;
		additional_data[ID_DATA_KEY] = number.ToString();

		track_event(new MetricEventData(mission_event, SUBTYPE_1_PROGRESSION, SUBTYPE_2_MISSIONS, additional_data));

		// Check for Start
		if(generator != null)
		{
			// Start
			Dictionary<string, string> start_additional_data = new Dictionary<string, string>();
			start_additional_data[ID_DATA_KEY] = number.ToString();

			track_event(new MetricEventData(SUBTYPE_2_MISSIONS, SUBTYPE_1_FUNNELS, start_additional_data));
		}
	}

	private void on_feedback_click_listener()
	{
		track_event(new MetricEventData("ContactUs", SUBTYPE_1_FEEDBACK));
	}

	private void on_rate_us_clicked_listener()
	{
		track_event(new MetricEventData("RateGame", SUBTYPE_1_FEEDBACK));
	}

	private void on_game_notification_processed_listener(GameNotificationBase notif)
	{
		string reward = "Null";
		string amount = "1";

		// Rewardless notifications report "Null" with amount 1; rewarded ones with an unmapped
		// resource type are dropped.
		if(notif.Reward.ChangeAmount > 0)
		{
			// Only a positive reward amount replaces the defaults; zero or negative amounts keep
			// "Null" and "1".
			amount = notif.Reward.ChangeAmount.ToString();

			if(!RESOURCE_NAME.TryGetValue(notif.Reward.ResourceType, out reward))
			{
				return;
			}
		}

		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data[NAME_DATA_KEY] = notif.NotificationType.ToString();
		additional_data[REWARD_DATA_KEY] = reward;
		additional_data[AMOUNT_DATA_KEY] = amount;

		// The event name is "Local" under the literal category "Notifications", with the
		// notification type sent as its name.
		track_event(new MetricEventData("Local", "Notifications", additional_data));

	}

	private void on_video_completed_listener(int points)
	{
        // Reported only when the last web redirect came from the free premium currency button.
        // Other completed videos produce nothing here.
        if (GameHelper.LastWebRedirectSource == WebRedirectSource.FreeCurrencyPremium)
        {
            Dictionary<string, string> video_offer_completed_data = new Dictionary<string, string>();
            // The gem amount comes from the A/B variable for the video reward, not from the points
            // argument.
            video_offer_completed_data[GEMS_DATA_KEY] = ABVariables.VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT.Value.ToString();

            track_event(new MetricEventData("FreeGemsVideoCompleted", SUBTYPE_1_FREE_OFFERS, video_offer_completed_data));
        }

	}

	private void on_tapjoy_spend_points_listener(int points)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// The spent points are reported under the Coins key for an offer-wall completion.
		additional_data[COINS_DATA_KEY] = points.ToString();

		track_event(new MetricEventData("OfferWallOfferCompleted", SUBTYPE_1_FREE_OFFERS, additional_data));
	}

	private void on_mystery_reward_requested_listener(RewardBase reward)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// The name can be null for an unmapped resource type or empty for an unknown reward type;
		// either way it is stored as the value.
		data[REWARD_DATA_KEY] = get_reward_metrics_name(reward);
		data[AMOUNT_DATA_KEY] = get_reward_metrics_value(reward);

		track_event(new MetricEventData("OfferAccepted", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, data));
	}

	private void on_mystery_reward_declined_listener(RewardBase reward)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		// Built the same way as OfferAccepted, so an accepted and a declined offer for one reward
		// carry identical data.
		data[REWARD_DATA_KEY] = get_reward_metrics_name(reward);
		data[AMOUNT_DATA_KEY] = get_reward_metrics_value(reward);

		track_event(new MetricEventData("OfferRejected", SUBTYPE_1_FREE_OFFERS, SUBTYPE_2_MYSTERY_BOX, data));
	}

	private void on_login_complete_listener()
	{
		track_event(new MetricEventData("Connect", SUBTYPE_1_FACEBOOK));
	}

	private void on_app_request_completed_listener(List<string> friends, string id)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// Amount is the number of entries in the friends list passed with the completed request.
		additional_data[AMOUNT_DATA_KEY] = friends.Count.ToString();

		track_event(new MetricEventData("InvitesSent", SUBTYPE_1_FACEBOOK, additional_data));
	}

	private void on_highest_app_user_friend_count_changed_listener(int delta)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// The friend-count delta is reported as given, whatever its sign.
		additional_data[AMOUNT_DATA_KEY] = delta.ToString();

		track_event(new MetricEventData("FriendsAdded", SUBTYPE_1_FACEBOOK, additional_data));
	}

	private void on_post_to_feed_listener(FeedPostType type)
	{
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		// The feed post type's enum name becomes the Name value.
		additional_data[NAME_DATA_KEY] = type.ToString();

		track_event(new MetricEventData("Share", SUBTYPE_1_FACEBOOK, additional_data));
	}

	/// <summary>
	/// Flushes the backlog once the advertising ID arrives: the flag is set before draining so each
	/// dequeued event goes straight to Metrics.track_event instead of being re-queued, which would
	/// loop forever.
	/// </summary>
	private void on_advertiser_id_obtained_listener(string id)
	{
		// Metrics is initialized with the obtained ID before the flag is set, so no event reaches
		// Metrics.track_event before this call.
		Metrics.initialize(id, true);

		s_metrics_initialized = true;

		// Queued events keep their arrival order; anything tracked while draining is sent directly
		// since the flag is already true.
		while(s_event_queue.Count > 0)
		{
			// Each dequeued event passes through track_event again, so debug builds log it as it
			// is sent.
			track_event(s_event_queue.Dequeue());
		}
	}
	#endregion

	#region Unity Callbacks
	private void Update()
	{
		if(!Main.IsWorldPaused)
		{
			// Counts only while the world is running, so pauses do not inflate the
			// idle-before-grab time.
			m_idle_grab_counter += Time.deltaTime;
		}
	}
	#endregion

	#region Unity Callbacks
	private void Awake()
	{
		// Makes this component the instance returned by
		// MonoBehaviourSingleton<GameMetrics>.Instance for other code.
		MonoBehaviourSingleton<GameMetrics>.Instance = this;
	}
	#endregion
}
