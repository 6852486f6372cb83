// Stand-in for the asset-bundle (DLC) download service: serves bundle files "<id>" or "<id>.<version>" from DLC_SOURCE_DIR into a local cache.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class DownloadManager {
  public enum ErrorStatus {
    None,
    NotFound,
    NoConnection,
    Timeout,
    Failed
  }

  public static event Action on_system_ready_event;
  public static event Action on_system_init_failed_event;
  public static event Action<string> on_bundle_download_succeeded_event;
  public static event Action<string, ErrorStatus> on_bundle_download_failed_event;
  public static event Action<string, AssetBundle> on_bundle_load_succeeded_event;
  public static event Action<string> on_bundle_load_failed_event;

  private static DownloadManager s_instance;

  public static DownloadManager Instance {
    get { return s_instance ?? (s_instance = new DownloadManager()); }
  }

  public static string SourceDir { get; set; } = ServiceSettings.get("DLC_SOURCE_DIR", "dlc");

  public static string CacheDir {
    get { return Path.Combine(Application.persistentDataPath, "dlc_cache"); }
  }

  public List<string> available_bundle_ids {
    get { return list_bundles(SourceDir).Keys.ToList(); }
  }

  public List<string> cached_bundle_ids {
    get { return list_bundles(CacheDir).Keys.ToList(); }
  }

  public void initialize() {
    if (Directory.Exists(SourceDir)) {
      Debug.Log("DownloadManager: ready, source " + Path.GetFullPath(SourceDir));
      on_system_ready_event?.Invoke();
    } else {
      Debug.Log("DownloadManager: init failed, no source folder " + Path.GetFullPath(SourceDir));
      on_system_init_failed_event?.Invoke();
    }
  }

  public bool has_new_version(string bundle_id) {
    int source_version;
    if (bundle_id == null || !list_bundles(SourceDir).TryGetValue(bundle_id, out source_version)) {
      return false;
    }
    int cached_version;
    return !list_bundles(CacheDir).TryGetValue(bundle_id, out cached_version) || source_version > cached_version;
  }

  public void download_bundle(string bundle_id, bool background, bool force_synchronous, bool force_reload, int timeout) {
    Debug.Log("DownloadManager: download_bundle " + bundle_id + " background " + background + " reload " + force_reload);
    if (force_synchronous) {
      download(bundle_id, force_reload);
    } else {
      ServiceHost.after(0f, () => download(bundle_id, force_reload));
    }
  }

  public void load_bundle(string bundle_id) {
    string path = bundle_id == null ? null : cached_path(bundle_id);
    AssetBundle bundle = path == null ? null : AssetBundle.LoadFromFile(path);
    if (bundle == null) {
      Debug.Log("DownloadManager: load failed " + bundle_id);
      on_bundle_load_failed_event?.Invoke(bundle_id);
      return;
    }
    Debug.Log("DownloadManager: loaded " + bundle_id);
    on_bundle_load_succeeded_event?.Invoke(bundle_id, bundle);
  }

  public void load_bundle_async(string bundle_id) {
    ServiceHost.after(0f, () => load_bundle(bundle_id));
  }

  private void download(string bundle_id, bool force_reload) {
    ErrorStatus status = ErrorStatus.None;
    int version = 0;
    if (DeviceUtilities.current_network_type == DeviceUtilities.NetworkType.DISCONNECTED) {
      status = ErrorStatus.NoConnection;
    } else if (bundle_id == null || !list_bundles(SourceDir).TryGetValue(bundle_id, out version)) {
      status = ErrorStatus.NotFound;
    } else if (force_reload || has_new_version(bundle_id)) {
      try {
        Directory.CreateDirectory(CacheDir);
        string old_path = cached_path(bundle_id);
        if (old_path != null) {
          File.Delete(old_path);
        }
        File.Copy(source_path(bundle_id, version), Path.Combine(CacheDir, bundle_id + "." + version), true);
      } catch (Exception e) {
        Debug.LogWarning("DownloadManager: copy failed " + e.Message);
        status = ErrorStatus.Failed;
      }
    }
    if (status != ErrorStatus.None) {
      Debug.Log("DownloadManager: download failed " + bundle_id + " " + status);
      on_bundle_download_failed_event?.Invoke(bundle_id, status);
      return;
    }
    Debug.Log("DownloadManager: downloaded " + bundle_id + " version " + version);
    on_bundle_download_succeeded_event?.Invoke(bundle_id);
  }

  private string source_path(string bundle_id, int version) {
    string versioned = Path.Combine(SourceDir, bundle_id + "." + version);
    return File.Exists(versioned) ? versioned : Path.Combine(SourceDir, bundle_id);
  }

  private static string cached_path(string bundle_id) {
    int version;
    return list_bundles(CacheDir).TryGetValue(bundle_id, out version) ? Path.Combine(CacheDir, bundle_id + "." + version) : null;
  }

  // Bundle id -> highest version found in the folder ("<id>" counts as version 0).
  private static Dictionary<string, int> list_bundles(string dir) {
    Dictionary<string, int> bundles = new Dictionary<string, int>();
    if (!Directory.Exists(dir)) {
      return bundles;
    }
    foreach (string file in Directory.GetFiles(dir)) {
      string name = Path.GetFileName(file);
      int dot = name.LastIndexOf('.');
      int version;
      if (dot <= 0 || !int.TryParse(name.Substring(dot + 1), out version)) {
        version = 0;
      } else {
        name = name.Substring(0, dot);
      }
      int known;
      if (!bundles.TryGetValue(name, out known) || version > known) {
        bundles[name] = version;
      }
    }
    return bundles;
  }
}
