using System;
using System.Collections.Generic;
using UnityEngine;

// Static helper for handling DLC.
public static class DLCHelper
{
	public static event Action<string, AssetBundle> on_bundle_load_succeeded_event;
	public static event Action<string> on_bundle_load_failed_event;
	public static event Action on_can_use_mobile_data_changed;

	private const string ASSET_BUNDLE_ID_STARRY_NILE = "starry_nile_asset_bundle";

	private const string OWNED_STARRY_NILE_CHECK_SAVE_KEY = "DLCHelper::AlreadyOwnedStarryNileCheck";
	private const string OWNED_STARRY_NILE_ATTRIBUTE = "AlreadyOwnedStarryNile";

	private static int s_loads_pending;

	/// <summary>
	/// Runs once; later calls return at once. The owned-machine attribute is set even when bundles
	/// are disabled.
	/// </summary>
	public static void initialize()
	{
		if (s_is_initialized)
		{
			return;
		}
		s_is_initialized = true;

		// Set already owned StarryNile attribute.
		set_already_owned_starry_nile_attribute();

		// Designate if bundles are enabled. Only continue init if they are.
		if (!ABVariables.ASSET_BUNDLES_ENABLED.Value)
		{
			return;
		}

		// Subscribe download events.
		DownloadManager.on_system_ready_event += on_system_ready_listener;
		DownloadManager.on_system_init_failed_event += on_system_not_ready_listener;
		DownloadManager.on_bundle_download_succeeded_event += on_bundle_download_succeeded_listener;
		DownloadManager.on_bundle_download_failed_event += on_bundle_download_failed_listener;
		ScreenBase.on_screen_show_event += on_screen_show_listener;

		// Initialize the download systems.
		DownloadManager.Instance.initialize();

		// Load cached bundles.
		load_cached_bundles();
	}

	private static void set_already_owned_starry_nile_attribute()
	{
		// If A/B retention data already recorded, don't set.
		if (!SaveSystem.has_key(OWNED_STARRY_NILE_CHECK_SAVE_KEY, SaveKeyType.Other))
		{
			Dictionary<string, object> attributes = new Dictionary<string, object>();

			// Determine if the player's max level is greater than or equal to the first DLC machine; StarryNile.
			Machine maxMachine = MachineManager.Instance.get_max_unlocked_machine(Player.Instance.Level);
			// This relies on MachineType order: any machine at or past MachineCandyDLC counts as
			// owning the first DLC machine.
			if (maxMachine != null && maxMachine.MachineType >= MachineType.MachineCandyDLC)
			{
				attributes[OWNED_STARRY_NILE_ATTRIBUTE] = true;
				SaveSystem.set_bool(OWNED_STARRY_NILE_CHECK_SAVE_KEY, true);
			}
			else
			{
				attributes[OWNED_STARRY_NILE_ATTRIBUTE] = false;
				SaveSystem.set_bool(OWNED_STARRY_NILE_CHECK_SAVE_KEY, false);
			}

			// This must be set after and prior to A/B Test init.
			Singleton<ABTestManager>.Instance.user_attributes = attributes;
		}
	}

	private static void on_system_ready_listener()
	{
		// Directly remove this listener.
		DownloadManager.on_system_ready_event -= on_system_ready_listener;
		DownloadManager.on_system_init_failed_event -= on_system_not_ready_listener;

		// Update any machines over WiFi.
		auto_download_machines();
	}

	private static void on_system_not_ready_listener()
	{
		// Directly remove this listener.
		DownloadManager.on_system_ready_event -= on_system_ready_listener;
		DownloadManager.on_system_init_failed_event -= on_system_not_ready_listener;
	}

	private static void auto_download_machines()
	{
		// Get the current network type.
		DeviceUtilities.NetworkType network_type = DeviceUtilities.current_network_type;

		// Only over Wifi.
		if (network_type != DeviceUtilities.NetworkType.WIFI)
		{
			return;
		}

		// Go through each machine.
		foreach (Machine machine in MachineManager.Instance.Machines)
		{
			// Get the bundle id.
			string bundle_id = machine.DLCBundleID;

			// Only want to auto download if there is no cache or the current download is not the latest version.
			if (!machine.IsAvailableOnDisk || (!string.IsNullOrEmpty(bundle_id) && DownloadManager.Instance.has_new_version(bundle_id)))
			{
				// Only backround download values we understand.
				List<string> bundle_ids = DownloadManager.Instance.available_bundle_ids;
				if (bundle_ids.Contains(bundle_id))
				{
					// Automatically download in the background.
					DownloadManager.Instance.download_bundle(
						bundle_id,	// target id
						true,		// background
						false,		// force synchronous
						false,		// force reload
						0);			// timeout (0 == use default)
				}
			}
		}
	}

	private static void load_cached_bundles()
	{
		// Cached asset bundles are loaded without a query.
		List<string> cached_bundle_ids = DownloadManager.Instance.cached_bundle_ids;
		foreach (string bundle_id in cached_bundle_ids)
		{
			DownloadManager.Instance.load_bundle(bundle_id);
		}
	}

	private static void on_bundle_download_succeeded_listener(string bundle_id)
	{
		// Subscribe asset loaded listeners, once for all the loads still pending.
		if (s_loads_pending++ == 0)
		{
			DownloadManager.on_bundle_load_succeeded_event += on_bundle_load_succeeded_listener;
			DownloadManager.on_bundle_load_failed_event += on_bundle_load_failed_listener;
		}

		// Call to load the asset bundle.
		DownloadManager.Instance.load_bundle_async(bundle_id);
	}

	private static void on_bundle_download_failed_listener(string bundle_id, DownloadManager.ErrorStatus status)
	{
		// Prepare the popup.
		PopupUpdateFailed.BundleID = bundle_id;
		PopupUpdateFailed.Pending = true;

		// Attempt to show; might be deferred.
		PopupUpdateFailed.show_if_pending();

		Debug.LogWarning("on_bundle_download_failed_listener: PopupUpdateFailed.show_if_pending();");
	}

	private static void on_screen_show_listener(ScreenBase screen)
	{
		// Special screen ScreenMachines has been shown.
		if (screen is ScreenMachines)
		{
			Debug.LogWarning("on_screen_show_listener: switch to ScreenMachines; PopupUpdateRequired");

			// Attemp to show the apdate required popup, in case it is pending.
			PopupUpdateFailed.show_if_pending();
		}
	}

	private static void on_bundle_load_succeeded_listener(string bundle_id, AssetBundle bundle)
	{
		// Directly remove this listener once no load is pending.
		if (--s_loads_pending == 0)
		{
			DownloadManager.on_bundle_load_succeeded_event -= on_bundle_load_succeeded_listener;
			DownloadManager.on_bundle_load_failed_event -= on_bundle_load_failed_listener;
		}

		// Forward the event.
		if (on_bundle_load_succeeded_event != null)
		{
			on_bundle_load_succeeded_event(bundle_id, bundle);
		}
	}

	private static void on_bundle_load_failed_listener(string bundle_id)
	{
		// Directly remove this listener once no load is pending.
		if (--s_loads_pending == 0)
		{
			DownloadManager.on_bundle_load_succeeded_event -= on_bundle_load_succeeded_listener;
			DownloadManager.on_bundle_load_failed_event -= on_bundle_load_failed_listener;
		}

		// Forward the event.
		if (on_bundle_load_failed_event != null)
		{
			on_bundle_load_failed_event(bundle_id);
		}
	}

	/// <summary>
	/// Setting the value always raises the change event, even when the value stays the same.
	/// </summary>
	public static bool CanUseMobileData
	{
		get { return s_can_use_mobile_data; }
		set 
		{ 
			// On Changed
			s_can_use_mobile_data = value;
			if (on_can_use_mobile_data_changed != null)
			{
				on_can_use_mobile_data_changed();
			}
		}
	}

	private static bool s_can_use_mobile_data;
	private static bool s_is_initialized = false;
}
