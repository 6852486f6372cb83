/*
 * Popup that stores a bundle id when shown; its cellular button allows mobile data, then downloads
 * that bundle or reports that a connection is required.
 */
using UnityEngine;

public class PopupNoWifi : PopupBase
{
	private string m_bundle_id = string.Empty;

	public PopupNoWifi()
	{

	}

	public void show(string bundle_id)
	{
		show();
		m_bundle_id = bundle_id;
	}

	public void on_use_cellular_click()
	{
		dismiss();
		DLCHelper.CanUseMobileData = true;
		DeviceUtilities.NetworkType network_type = DeviceUtilities.current_network_type;
		// Either check failing is enough to show the error instead of starting the download.
		if (network_type == DeviceUtilities.NetworkType.DISCONNECTED || !NetworkStateManager.isConnected)
			MonoBehaviourSingleton<PopupManager>.Instance.get<PopupGenericMessage>().show("Error", "Internet Connection Required");
		else
			DownloadManager.Instance.download_bundle(m_bundle_id, false, false, false, 0);
	}
}
