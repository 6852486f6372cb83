/*
 * Tests downloadable machine bundles fetched from a temporary source folder holding files named
 * after each bundle. start resets DLCHelper's private statics by reflection, along with the
 * mobile-data and update-failed flags, before each scene load. Dispose, which xUnit calls after
 * each test, puts back the source folder and the network setting. Cases covered: a background
 * download then a cached load, the already-owned attribute recorded once, a failed download's
 * popups on each network type, and two downloads finishing before their loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class DLCTests : IDisposable
{
  private const string BUNDLE = "machine_starry_nile";
  /// <summary>
  /// Captured once when the class loads, so Dispose can restore the starting folder after every
  /// test.
  /// </summary>
  private static readonly string s_default_source = DownloadManager.SourceDir;

  public void Dispose()
  {
    DownloadManager.SourceDir = s_default_source;
    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.WIFI;
  }

  // Loads the scene without running a frame: DLCHelper starts in Main.Start, once per process, so it and its pending loads are reset here.
  private static string start(string source, bool fresh = true)
  {
    // Clearing both fields lets a fresh start and a later restart each run the helper's setup
    // again with no loads counted.
    typeof(DLCHelper).GetField("s_is_initialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
    typeof(DLCHelper).GetField("s_loads_pending", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
    DLCHelper.CanUseMobileData = false;
    PopupUpdateFailed.Pending = false;
    DownloadManager.SourceDir = source;
    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.WIFI;
    return GameRun.start(0f, fresh);
  }

  private static string source_dir()
  {
    // A GUID per call gives each test its own folder, so no test sees another's files.
    string dir = Path.Combine(Path.GetTempPath(), "dlc_source_" + Guid.NewGuid().ToString("N"));
    Directory.CreateDirectory(dir);
    return dir;
  }

  private static T popup<T>() where T : PopupBase
  {
    return PopupManager.Instance.get<T>();
  }

  [Fact]
  public void a_dlc_machine_is_downloaded_in_the_background_and_loaded_and_a_cached_one_is_loaded_without_a_download()
  {
    string source = source_dir();
    File.WriteAllText(Path.Combine(source, BUNDLE + ".2"), "bundle");
    start(source);
    List<string> loaded = new List<string>();
    DLCHelper.on_bundle_load_succeeded_event += (id, bundle) => loaded.Add(id + " " + bundle.name);
    // Within one second the bundle is downloaded in the background, loaded once under a matching
    // name, and its machine marked as on disk.
    string log = GameRun.capture(() => Host.run(1f));
    Assert.Contains("download_bundle " + BUNDLE + " background True", log);
    Assert.Equal(new[] { BUNDLE + " " + BUNDLE }, loaded);
    Assert.True(MachineManager.Instance.Machines.Find(x => x.MachineType == MachineType.MachineCandyDLC).IsAvailableOnDisk);

    Host.quit();
    // Restarting on the same save and source loads the bundle from the cache with no download.
    start(source, fresh: false);
    log = GameRun.capture(() => Host.run(1f));
    Assert.Contains("DownloadManager: loaded " + BUNDLE, log);
    Assert.DoesNotContain("download_bundle", log);
  }

  [Fact]
  public void the_already_owned_attribute_follows_the_highest_unlocked_machine_and_is_recorded_once()
  {
    start(source_dir());
    Host.run(1f);
    // The attribute is boxed, so it is compared to a boxed false. Adding 5000 XP then lifts the
    // player to level 8 or more.
    Assert.Equal(false, Singleton<ABTestManager>.Instance.user_attributes["AlreadyOwnedStarryNile"]);
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 5000, PlayerResourceSource.Bin);
    Assert.True(Player.Instance.Level >= 8);
    Host.quit();

    // Recorded once: a later start at level 8 leaves the attributes alone.
    Singleton<ABTestManager>.Instance.user_attributes = null;
    start(DownloadManager.SourceDir, fresh: false);
    Host.run(1f);
    Assert.Null(Singleton<ABTestManager>.Instance.user_attributes);
    Host.quit();

    string save = Path.Combine(GameRun.SavePath, "PrizeClaw2Save");
    Dictionary<string, string> store = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(save));
    // Removing the check key from the saved JSON forgets that the attribute was recorded, so the
    // next start records it again, now true.
    Assert.True(store.Remove("DLCHelper::AlreadyOwnedStarryNileCheck"));
    File.WriteAllText(save, JsonSerializer.Serialize(store));
    start(DownloadManager.SourceDir, fresh: false);
    Host.run(1f);
    Assert.Equal(true, Singleton<ABTestManager>.Instance.user_attributes["AlreadyOwnedStarryNile"]);
  }

  [Fact]
  public void a_failed_download_shows_update_failed_on_the_machines_screen_and_its_restart_follows_the_network()
  {
    // The bundle is listed but its file is gone.
    string source = source_dir();
    string file = Path.Combine(source, BUNDLE + ".1");
    // A link to a file that does not exist makes the bundle listed but unreadable.
    File.CreateSymbolicLink(file, Path.Combine(source, "missing"));
    start(source);
    List<string> loaded = new List<string>();
    DLCHelper.on_bundle_load_succeeded_event += (id, bundle) => loaded.Add(id);
    Host.run(1f);
    Assert.True(PopupUpdateFailed.Pending);
    Assert.Equal(BUNDLE, PopupUpdateFailed.BundleID);
    PopupManager.Instance.dismiss_all();
    Host.run(1f);
    // Once dismissed, the popup stays hidden until the machines screen is shown, and showing it
    // clears Pending.
    Assert.False(popup<PopupUpdateFailed>().IsShowing);
    ScreenManager.Instance.get<ScreenMachines>().show();
    Assert.True(popup<PopupUpdateFailed>().IsShowing);
    Assert.False(PopupUpdateFailed.Pending);

    // Wi-Fi: retried at once, failing again shows it again.
    Assert.Contains("download_bundle " + BUNDLE, GameRun.capture(() => { popup<PopupUpdateFailed>().on_restart_click(); Host.run(1f); }));
    Assert.True(popup<PopupUpdateFailed>().IsShowing);

    // Mobile data not allowed: asks first; use-cellular allows it and downloads.
    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.MOBILE_DATA;
    // start forbids mobile data, so restarting on mobile data asks through the no-Wi-Fi popup
    // instead of downloading.
    string log = GameRun.capture(() => popup<PopupUpdateFailed>().on_restart_click());
    Assert.DoesNotContain("download_bundle", log);
    Assert.True(popup<PopupNoWifi>().IsShowing);
    // The broken link is replaced by a real file, so the cellular retry succeeds.
    File.Delete(file);
    File.WriteAllText(file, "bundle");
    popup<PopupNoWifi>().on_use_cellular_click();
    Host.run(1f);
    Assert.True(DLCHelper.CanUseMobileData);
    Assert.Equal(new[] { BUNDLE }, loaded);

    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.DISCONNECTED;
    Host.run(1f);
    popup<PopupUpdateFailed>().on_restart_click();
    Assert.True(popup<PopupGenericMessage>().IsShowing);
    // The message label is private, so its text is read by reflection.
    Assert.Contains("Internet Connection Required", ((UILabel)typeof(PopupGenericMessage).GetField("m_label_message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup<PopupGenericMessage>())).text);
  }

  [Fact]
  public void two_downloads_that_finish_before_their_loads_forward_each_load_once()
  {
    string source = source_dir();
    File.WriteAllText(Path.Combine(source, BUNDLE + ".1"), "bundle");
    File.WriteAllText(Path.Combine(source, "machine_extra.1"), "bundle");
    start(source);
    List<string> loaded = new List<string>();
    DLCHelper.on_bundle_load_succeeded_event += (id, bundle) => loaded.Add(id);
    // The machine's background download starts on the first frame; a restart asks for another bundle beside it.
    Host.step();
    // BundleID is set by hand, so the restart requests the second bundle while the first is still
    // downloading.
    PopupUpdateFailed.BundleID = "machine_extra";
    popup<PopupUpdateFailed>().on_restart_click();
    Host.run(1f);
    // Sorting removes any dependence on finishing order. Each bundle must be loaded exactly once.
    loaded.Sort();
    Assert.Equal(new[] { "machine_extra", BUNDLE }, loaded);
  }
}
