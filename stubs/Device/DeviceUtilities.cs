// Stand-in for the native device plug-in: the network type comes from DEVICE_NETWORK_TYPE; the advertiser id (DEVICE_ADVERTISER_ID or a fresh Guid) arrives 1 s after the first subscription.
using System;
using UnityEngine;

public static class DeviceUtilities {
  public enum NetworkType {
    DISCONNECTED,
    MOBILE_DATA,
    WIFI
  }

  private const float ADVERTISER_ID_DELAY_SECONDS = 1f;

  private static Action<string> s_advertiser_id_obtained;
  private static GameObject s_lookup;
  private static bool s_obtained;

  public static NetworkType NetworkSetting { get; set; } = ServiceSettings.get_enum("DEVICE_NETWORK_TYPE", NetworkType.WIFI);
  public static string AdvertiserId { get; set; } = ServiceSettings.get("DEVICE_ADVERTISER_ID", Guid.NewGuid().ToString());

  public static NetworkType current_network_type {
    get { return NetworkSetting; }
  }

  public static event Action<string> OnAdvertiserIDObtained {
    add {
      s_advertiser_id_obtained += value;
      if (s_obtained) {
        ServiceHost.after(0f, () => value(AdvertiserId));
      } else if (s_lookup == null) {
        s_lookup = ServiceHost.HostObject;
        ServiceHost.after(ADVERTISER_ID_DELAY_SECONDS, on_advertiser_id_obtained);
      }
    }
    remove {
      s_advertiser_id_obtained -= value;
    }
  }

  private static void on_advertiser_id_obtained() {
    s_obtained = true;
    Debug.Log("DeviceUtilities: advertiser id " + AdvertiserId);
    s_advertiser_id_obtained?.Invoke(AdvertiserId);
  }
}
