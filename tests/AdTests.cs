/*
 * Drives the game through Host by sending UI handler names and running simulated time, then checks
 * ad behaviour: free gem video rewards, aborted or unavailable videos, the mystery reward capsule,
 * interstitial placements and their cooldown, the starter pack's effect on interstitials, and
 * offer wall points. Each scenario begins with GameRun.start. Host.quit followed by GameRun.start
 * with fresh false restarts on the same save, which is how later checks see saved state. Tests
 * that change statics (AdSettings, IAPManager.OffersFile, TapjoyPlugin.Points) set or restore them
 * themselves, because those values outlive a run.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AdTests
{
  /// <summary>
  /// Both managers are fetched through Instance on every access and never cached here, so no
  /// reference held by the test goes stale after a restart.
  /// </summary>
  private static PopupManager Popups { get { return MonoBehaviourSingleton<PopupManager>.Instance; } }
  private static AdManager Ads { get { return MonoBehaviourSingleton<AdManager>.Instance; } }

  private static int amount(PlayerResourceType type)
  {
    return PlayerResourceManager.Instance.get_amount(type);
  }

  /// <summary>
  /// If the LoadingSpinner child is missing, Transform.Find gives null and the gameObject access
  /// throws, so the test fails instead of reading false.
  /// </summary>
  private static bool spinner()
  {
    return GameObject.Find("UI").transform.Find("LoadingSpinner").gameObject.activeSelf;
  }

  /// <summary>
  /// Callers pick the run length to stop mid-flow: 1 s after the click the video is still loading,
  /// and 4 s is past the reward.
  /// </summary>
  private static void free_gems_video(float seconds)
  {
    Host.send("UI/HUDBottom", "on_button_free_currency_premium_click", null);
    Host.run(seconds);
  }

  private static void offer_wall(string path, string method)
  {
    Host.send(path, method, null);
    Host.run(5f);
  }

  [Fact]
  public void free_gems_video_pays_the_starter_amounts_first_then_a_random_one()
  {
    // The first video is checked in stages. At 1 s after the click the world is paused and the
    // spinner shows. At 2.5 s the reward popup is on top and the world runs again. At 4 s the
    // first starter amount has been paid.
    GameRun.start(3f);
    int gems = amount(PlayerResourceType.CurrencyPremium);
    free_gems_video(1f);
    Assert.True(Main.IsWorldPaused);
    Assert.True(spinner());
    Host.run(1.5f);
    Assert.IsType<PopupVideoReward>(Popups.get_top_popup());
    Assert.False(Main.IsWorldPaused);
    Host.run(1.5f);
    Assert.Equal(gems + 3, amount(PlayerResourceType.CurrencyPremium));
    free_gems_video(4f);
    // The second starter amount is 2, making a total of 5 over the balance at the start.
    Assert.Equal(gems + 5, amount(PlayerResourceType.CurrencyPremium));
    // Past the starter list the amount is drawn from [min, max).
    free_gems_video(4f);
    // InRange is inclusive at both ends, so the third video must pay 1 or 2 gems.
    Assert.InRange(amount(PlayerResourceType.CurrencyPremium), gems + 6, gems + 7);
  }

  [Fact]
  public void an_aborted_video_pays_nothing_and_no_video_times_out_to_not_ready()
  {
    // The finally block restores the AdSettings statics because they persist into later tests.
    try {
      AdSettings.VideoAbort = true;
      GameRun.start(3f);
      int gems = amount(PlayerResourceType.CurrencyPremium);
      free_gems_video(4f);
      // An aborted video leaves the balance untouched and puts the resource offer popup on top
      // instead of the reward popup.
      Assert.Equal(gems, amount(PlayerResourceType.CurrencyPremium));
      Assert.IsType<PopupPlayerResourceOffer>(Popups.get_top_popup());
      AdSettings.Available = false;
      // A fresh start with no video available. The spinner is still up 9 s after the click, and
      // the not-ready popup replaces it within the next 1.5 s.
      GameRun.start(3f);
      free_gems_video(9f);
      Assert.True(spinner());
      Host.run(1.5f);
      Assert.IsType<PopupVideoNotReady>(Popups.get_top_popup());
      Assert.False(spinner());
      // A video cached later is kept ready, not played on its own.
      AdSettings.Available = true;
      // capture returns the log written during the 20 s run. The newly available video must be
      // marked ready without the call that starts playback.
      Assert.DoesNotContain("SponsorPay: StartBrandEngage", GameRun.capture(() => Host.run(20f)));
      Assert.True(GCSponsorPay.Instance.VideoReady);
    } finally {
      AdSettings.VideoAbort = false;
      AdSettings.Available = true;
    }
  }

  [Fact]
  public void mystery_reward_is_granted_for_a_watched_video()
  {
    GameRun.start(3f);
    // Both currencies are summed so that either capsule content shows up as the gain.
    int before = amount(PlayerResourceType.CurrencyPremium) + amount(PlayerResourceType.CurrencyLimited);
    GameObject.Find("CapsuleManager/CapsuleMysteryReward").GetComponent<LootCapsuleMysteryReward>().acquire(AcquisitionType.ClawGrab);
    // show_pending_popups is passed to dismiss_all, after which the mystery reward popup queued by
    // the acquisition is expected on top.
    Popups.dismiss_all(Popups.show_pending_popups);
    Host.run(2f);
    Assert.IsType<PopupMysteryReward>(Popups.get_top_popup());
    Host.send("UI/Popups/PopupMysteryReward", "on_request_click", null);
    Host.run(3f);
    // The capsule holds 50 coins or 5 gems.
    Assert.Contains(amount(PlayerResourceType.CurrencyPremium) + amount(PlayerResourceType.CurrencyLimited) - before, new[] { 5, 50 });
  }

  [Fact]
  public void interstitials_wait_for_the_unlock_level_pause_the_world_and_keep_their_cooldown()
  {
    // A starter pack on offer holds interstitials back: the store here sells none.
    string offers = Path.Combine(Path.GetTempPath(), "ad_no_offers.json");
    // An offers file with no offers and no sales, so no starter pack is on offer.
    File.WriteAllText(offers, "{\"offers\":[],\"sales\":[]}");
    string original = IAPManager.OffersFile;
    IAPManager.OffersFile = offers;
    try {
      // On the first run no interstitial is placed. The XP added here puts the next start past the
      // unlock level.
      GameRun.start(6f);
      Assert.Equal("None", Ads.LastPlacement);
      PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 185, PlayerResourceSource.Invalid);
      Host.quit();

      // This restart shows the GameStart interstitial and pauses the world. 2 s later it is
      // dismissed, the world runs again, and the cooldown refuses an immediate debug request.
      GameRun.start(5.5f, fresh: false);
      Assert.Equal("GameStart", Ads.LastPlacement);
      Assert.True(Main.IsWorldPaused);
      Host.run(2f);
      Assert.Equal("Dismissed", Ads.LastStatus);
      Assert.False(Main.IsWorldPaused);
      Assert.False(Ads.request_interstitial("Debug"));
      Host.quit();

      // The third start shows no GameStart interstitial because the cooldown from the earlier
      // dismissal still holds across the restart. Skipping the cooldown lets the screen change
      // place one at once.
      GameRun.start(6f, fresh: false);
      Assert.Equal("None", Ads.LastPlacement);
      Ads.debug_skip_cooldown();
      MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenClaws>().show();
      Assert.Equal("ScreenClaws", Ads.LastPlacement);
      // The idle count stands still while an interstitial shows; the cooldown runs from its dismissal.
      Host.run(2.5f);
      Ads.debug_skip_cooldown();
      // With the cooldown skipped again, only the idle trigger is left: none within 55 s, and one
      // by 60 s.
      Host.run(55f);
      Assert.Equal("ScreenClaws", Ads.LastPlacement);
      Host.run(5f);
      Assert.Equal("Idle", Ads.LastPlacement);
      Host.run(2f);

      // Quitting shows one whatever the cooldown, and quits once it is dismissed.
      Popups.get<PopupQuit>().show();
      Host.send("UI/Popups/PopupQuit", "on_confirm_click", null);
      // Confirming quit displays an interstitial right away. The application only quits once it is
      // dismissed, within the next 2.5 s.
      Assert.Equal("Displayed", Ads.LastStatus);
      Assert.False(Application.IsQuitting);
      Host.run(2.5f);
      Assert.True(Application.IsQuitting);
    } finally {
      IAPManager.OffersFile = original;
    }
  }

  [Fact]
  public void a_starter_pack_on_offer_or_a_buyer_gets_no_game_start_interstitial_and_a_buyer_quits_without_one()
  {
    // This test uses the default offers file, so the starter pack is on offer after the restart.
    GameRun.start();
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.XP, 185, PlayerResourceSource.Invalid);
    Host.quit();
    GameRun.start(6f, fresh: false);
    Assert.True(StarterPack.Instance.is_active());
    Assert.Equal("None", Ads.LastPlacement);
    // Buying the starter pack ends its offer and makes the player a buyer.
    IAPManager.Instance.complete_purchase_for_test(IAPManager.Instance.get_offer("CurrencyPremiumPackOne"));
    Host.quit();
    GameRun.start(6f, fresh: false);
    Assert.False(StarterPack.Instance.is_active());
    Assert.Equal("None", Ads.LastPlacement);
    Popups.get<PopupQuit>().show();
    Host.send("UI/Popups/PopupQuit", "on_confirm_click", null);
    // A buyer quits straight away and LastStatus stays None, so no interstitial was displayed.
    Assert.True(Application.IsQuitting);
    Assert.Equal("None", Ads.LastStatus);
  }

  [Fact]
  public void offer_wall_grants_points_once_and_reports_none_earned()
  {
    // Points is static, so it is reset before the run.
    TapjoyPlugin.Points = 0;
    GameRun.start(3f);
    int coins = amount(PlayerResourceType.CurrencyLimited);
    // With no points, the offer wall click opens the resource offer popup.
    offer_wall("UI/Screens/ScreenMachines/WidgetOfferWall", "on_free_currency_limited_click");
    Assert.IsType<PopupPlayerResourceOffer>(Popups.get_top_popup());
    TapjoyPlugin.credit_points(30);
    Popups.get<PopupTapjoy>().show();
    offer_wall("UI/Popups/PopupTapjoy", "on_tapjoy_click");
    // The 30 credited points are granted as 30 coins when the Tapjoy popup is clicked.
    Assert.Equal(coins + 30, amount(PlayerResourceType.CurrencyLimited));

    // Points saved as pending before a restart cut their spend short are spent but not granted again.
    TapjoyPlugin.Points = 30;
    SaveSystem.set_int("GCTapjoy::PendingTapjoyPoints", 30);
    Host.quit();
    GameRun.start(3f, fresh: false);
    coins = amount(PlayerResourceType.CurrencyLimited);
    Assert.Equal(0, TapjoyPlugin.Points);
    TapjoyPlugin.credit_points(20);
    offer_wall("UI/Screens/ScreenMachines/WidgetOfferWall", "on_free_currency_limited_click");
    Assert.Equal(coins + 20, amount(PlayerResourceType.CurrencyLimited));
    Assert.Equal(0, TapjoyPlugin.Points);

    // A balance below the pending amount shows that spend went through: all of it is new.
    TapjoyPlugin.Points = 20;
    SaveSystem.set_int("GCTapjoy::PendingTapjoyPoints", 30);
    Host.quit();
    GameRun.start(3f, fresh: false);
    // Coins read after the first restart, plus 20 from the credited points, plus the 20 left in
    // the balance and granted at this start: 40 in all.
    Assert.Equal(coins + 40, amount(PlayerResourceType.CurrencyLimited));
    Assert.Equal(0, TapjoyPlugin.Points);
  }
}
