/*
 * Offers a retry after a bundle update fails. show_if_pending displays the popup while the static
 * Pending flag is set. The restart button then acts on the current network state, using the static
 * BundleID, which must be set before the click.
 */
using UnityEngine;

public class PopupUpdateFailed : PopupBase
{
	public static string BundleID { get; set; }
	public static bool Pending { get; set; }

	public PopupUpdateFailed()
	{

	}

	/// <summary>
	/// Shows only on ScreenMachines with no popup or tutorial active; Pending stays set otherwise.
	/// </summary>
	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active() || !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupUpdateFailed>().show();
		Pending = false;

		return true;
	}

	public void on_restart_click()
	{
		// Cleared before dismissing, so show_if_pending cannot reopen the popup once it closes.
		PopupUpdateFailed.Pending = false;
		dismiss();

		DeviceUtilities.NetworkType network_type = DeviceUtilities.current_network_type;
		// Either a DISCONNECTED type or a false isConnected shows the error message. Any network
		// type other than the three checked does nothing.
		if (network_type == DeviceUtilities.NetworkType.DISCONNECTED || !NetworkStateManager.isConnected)
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
		else if (network_type == DeviceUtilities.NetworkType.WIFI)
			DownloadManager.Instance.download_bundle(PopupUpdateFailed.BundleID, !DLCHelper.CanUseMobileData, false, false, 0);
		else if (network_type == DeviceUtilities.NetworkType.MOBILE_DATA)
		{
			// On mobile data, a prior opt-in downloads at once; otherwise PopupNoWifi asks for it.
			if (DLCHelper.CanUseMobileData)
				DownloadManager.Instance.download_bundle(PopupUpdateFailed.BundleID, false, false, false, 0);
			else
				MonoBehaviourSingleton<PopupManager>.Instance.get<PopupNoWifi>().show(PopupUpdateFailed.BundleID);

		}
	}
}
