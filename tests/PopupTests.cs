/*
 * Exercises the popup manager in a running game: the order of queued popups, the stacked
 * background, input toggling, dismissal, and popups tied to sales, sign-in, cross promotion and
 * the back key. The start helper clears every static Pending flag so that popups queued by an
 * earlier run do not show. dismiss_login_reward then closes whatever the new check-in day put on
 * top. Popups are driven by Host.send to objects under UI/Popups named after each popup, and
 * Host.run advances game time so that transitions finish.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PopupTests
{
  private static PopupManager Popups { get { return MonoBehaviourSingleton<PopupManager>.Instance; } }

  private static void start(float seconds = 2f)
  {
    PopupLevelUp.Pending = PopupLoginReward.Pending = PopupRateUs.Pending = PopupSaleCurrencyPremium.Pending = false;
    PopupMachineComplete.Pending = PopupTapjoy.Pending = PopupXPromo.Pending = false;
    // The sign-in service is process-wide: each run starts signed out.
    FB.Logout();
    GameRun.start(seconds);
  }

  // The first start of a check-in day queues its login reward and the starter pack offer: they go first.
  private static void dismiss_login_reward()
  {
    // Loops because closing one of the two may reveal the other; it stops at any other popup or at
    // an empty stack.
    while (Popups.get_top_popup() is PopupLoginReward || Popups.get_top_popup() is PopupStarterPack) {
      Host.send("UI/Popups/" + Popups.get_top_popup().name, "on_close_click", null);
      Host.run(0.5f);
    }
  }

  private static float background_alpha()
  {
    // The shared background behind popups: its alpha is 0 with none showing and 1 once one has
    // faded in.
    return GameObject.Find("UI/FadedBackground/Sprite").GetComponent<UISprite>().alpha;
  }

  [Fact]
  public void pending_pass_shows_queued_popups_one_at_a_time_in_order()
  {
    start();
    dismiss_login_reward();
    // Calls the manager's listeners directly, queuing a level-up to 2 and then a login reward;
    // nothing shows until the half-second run.
    GameObject.Find("PopupManager").SendMessage("on_level_change_listener", 2);
    GameObject.Find("PopupManager").SendMessage("on_login_reward_listener");
    Host.run(0.5f);
    Assert.IsType<PopupLevelUp>(Popups.get_top_popup());
    Host.send("UI/Popups/PopupLevelUp", "on_close_click", null);
    // Closing a popup brings up the next queued one without any further run time.
    Assert.IsType<PopupLoginReward>(Popups.get_top_popup());
    // The level-up dismissal queued the rate-us prompt; it follows the login reward.
    Host.send("UI/Popups/PopupLoginReward", "on_close_click", null);
    Assert.IsType<PopupRateUs>(Popups.get_top_popup());
    Host.send("UI/Popups/PopupRateUs", "on_close_click", null);
    Assert.Null(Popups.get_top_popup());
  }

  [Fact]
  public void stack_background_input_and_dismiss_all()
  {
    start();
    dismiss_login_reward();
    Assert.Equal(0f, background_alpha());
    PopupGenericMessage message = Popups.get<PopupGenericMessage>();
    message.show("a", "b");
    message.show("a", "c");
    Host.run(0.5f);
    Assert.Equal(1f, background_alpha());
    UIButton button = message.GetComponentInChildren<UIButton>(true);
    // With input off, the popup's buttons are disabled and navigate_backwards leaves it on top.
    Popups.toggle_input_top_popup(message, false);
    Assert.False(button.isEnabled);
    Popups.navigate_backwards();
    Assert.Same(message, Popups.get_top_popup());
    Popups.toggle_input_top_popup(message, true);
    Assert.True(button.isEnabled);
    // Shown twice, it takes one slot: one step back empties the stack and the background fades.
    Popups.navigate_backwards();
    Host.run(0.5f);
    Assert.Null(Popups.get_top_popup());
    Assert.Equal(0f, background_alpha());

    // dismiss_all stops at a popup that refuses to go back (the timed machine-complete popup turns its input off).
    bool completed = false;
    message.show("a", "b");
    Popups.get<PopupMachineComplete>().show();
    // The callback is expected only once the stack has emptied, so it stays false while the
    // machine-complete popup blocks.
    Popups.dismiss_all(() => completed = true);
    Host.run(0.5f);
    Assert.IsType<PopupMachineComplete>(Popups.get_top_popup());
    Assert.False(completed);
    // It plays out and leaves by itself; the popup below stays.
    Host.run(3f);
    Assert.Same(message, Popups.get_top_popup());
    Popups.dismiss_all(() => completed = true);
    Host.run(0.5f);
    Assert.True(completed);
    Assert.Null(Popups.get_top_popup());
  }

  [Fact]
  public void machine_complete_popup_plays_and_on_dismissal_queues_the_share_popup_offered_once_logged_in()
  {
    start();
    dismiss_login_reward();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    // Completing all prize lines on the selected machine queues the machine-complete popup, and
    // show_pending_popups puts it on top at once.
    GameObject.Find("PopupManager").SendMessage("on_all_current_prize_lines_complete_listener");
    Popups.show_pending_popups();
    Assert.IsType<PopupMachineComplete>(Popups.get_top_popup());
    Host.run(4f);
    // Logged out, a share would never be answered: it waits for a login.
    Assert.Null(Popups.get_top_popup());
    Host.send("GCFacebookManager", "login", null);
    Host.run(1f);
    // The share popup stays queued until the login, then shows on the next pass.
    Popups.show_pending_popups();
    Host.run(0.5f);
    Assert.IsType<PopupFacebookShare>(Popups.get_top_popup());
    // capture returns the log written while the action runs; the share must leave no error and
    // must close the popup.
    string log = GameRun.capture(() => Host.send("UI/Popups/PopupFacebookShare", "on_share_click", null));
    Assert.Contains("Share Facebook", log);
    Assert.DoesNotContain("ERROR", log);
    Assert.Null(Popups.get_top_popup());
  }

  [Fact]
  public void sale_popup_is_shown_once_per_sale()
  {
    string offers = Path.Combine(Path.GetTempPath(), "popup_sale_offers.json");
    // A sale that is active now and has no offers of its own is written to a temporary file and
    // swapped in for the offers file until the finally restores it.
    File.WriteAllText(offers, "{\"offers\":[],\"sales\":[{\"name\":\"Sale\",\"start\":\"2000-01-01T00:00:00Z\",\"end\":\"2100-01-01T00:00:00Z\",\"offers\":[]}]}");
    string original = IAPManager.OffersFile;
    IAPManager.OffersFile = offers;
    try {
      // Three seconds give the sale popup time to come up on start.
      start(3f);
      Assert.IsType<PopupSaleCurrencyPremium>(Popups.get_top_popup());
      Popups.navigate_backwards();
      Assert.IsNotType<PopupSaleCurrencyPremium>(Popups.get_top_popup());
      // Going back from the popup records it as viewed in the save.
      Assert.True(SaveSystem.get_bool("PopupManager::PopupSaleCurrencyPremiumViewed", false));
      // The same sale announced again is not queued: it was viewed.
      typeof(PopupManager).GetMethod("on_active_sale_changed_listener", BindingFlags.Instance | BindingFlags.NonPublic)
        .Invoke(Popups, new object[] { null, IAPManager.Instance.ActiveSale });
      // The viewed flag stops the reflected call to the private listener from setting Pending
      // again.
      Assert.False(PopupSaleCurrencyPremium.Pending);
    } finally {
      IAPManager.OffersFile = original;
    }
  }

  [Fact]
  public void a_click_on_the_cross_promotion_toast_opens_its_popup_after_the_toast_leaves()
  {
    // The ready flag is static, so the finally resets it for later tests.
    CrossPromo.IsCrossPromotionReady = true;
    try {
      start();
      dismiss_login_reward();
      int impressions = CrossPromo.ImpressionCount;
      Host.send("UI/Toaster/ToastCrossPromo", "on_click", null);
      // Half a second in, the toast is still leaving and no popup shows; two more seconds bring
      // the popup up.
      Host.run(0.5f);
      Assert.Null(Popups.get_top_popup());
      Host.run(2f);
      Assert.IsType<PopupXPromo>(Popups.get_top_popup());
      Assert.Contains("CrossPromo: redirect", GameRun.capture(() => Host.send("UI/Popups/PopupXPromo", "on_request_click", null)));
      // The request click counts exactly one more impression.
      Assert.Equal(impressions + 1, CrossPromo.ImpressionCount);
    } finally {
      CrossPromo.IsCrossPromotionReady = false;
    }
  }

  [Fact]
  public void the_back_key_closes_the_top_popup_then_the_top_screen_then_asks_to_quit()
  {
    start();
    dismiss_login_reward();
    Host.send("UI/Screens/ScreenMachines", "show", null);
    Popups.get<PopupGenericMessage>().show("a", "b");
    Host.send("UIManager", "navigate_backwards", null);
    Host.run(0.5f);
    Assert.Null(Popups.get_top_popup());
    Assert.NotNull(ScreenManager.Instance.get_top_screen());
    Host.send("UIManager", "navigate_backwards", null);
    Assert.Null(ScreenManager.Instance.get_top_screen());
    Host.send("UIManager", "navigate_backwards", null);
    Assert.IsType<PopupQuit>(Popups.get_top_popup());
    // Confirmed, the quit interstitial plays and then the program ends.
    Assert.Contains("AdSystem: quit_game", GameRun.capture(() => Host.send("UI/Popups/PopupQuit", "on_confirm_click", null)));
    // Quitting waits for the interstitial: it has not happened right after the confirm, only after
    // ten seconds of run time.
    Assert.False(Application.IsQuitting);
    Host.run(10f);
    Assert.True(Application.IsQuitting);
  }
}
