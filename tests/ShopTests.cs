/*
 * Covers shop products: spending gems on coins, store purchases that grant only once completed,
 * sale offers, sale timers and their cleanup, and the timer text format. Products are components
 * found under the ProductManager object. Store purchases are completed with
 * complete_purchase_for_test rather than through a real store. Tests that swap the offers file or
 * the network setting restore them in finally blocks, since both are static and would otherwise
 * carry into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShopTests
{
  private static T product<T>(string name) where T : ProductBase
  {
    return GameObject.Find("ProductManager/" + name).GetComponent<T>();
  }

  private static int amount(PlayerResourceType type)
  {
    return PlayerResourceManager.Instance.get_amount(type);
  }

  [Fact]
  public void a_shop_product_spends_premium_for_coins_is_refused_when_short_and_its_count_is_kept()
  {
    GameRun.start();
    ProductStandardCurrencyLimited coins = product<ProductStandardCurrencyLimited>("ProductCoinsOne");
    // Sets premium to exactly the price plus 5 by adding the difference, which may be negative.
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium, coins.Price.ChangeAmount + 5 - amount(PlayerResourceType.CurrencyPremium), PlayerResourceSource.Tutorial);
    int limited = amount(PlayerResourceType.CurrencyLimited);

    Host.send("ProductManager/ProductCoinsOne", "finalize_purchase", null);
    // The second purchase is tried with only 5 gems left; the test expects it to be refused,
    // leaving 5 gems and one batch of coins.
    Host.send("ProductManager/ProductCoinsOne", "finalize_purchase", null);
    Assert.Equal(5, amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(limited + coins.Amount, amount(PlayerResourceType.CurrencyLimited));
    // Kept so the test can check that the no-sale purchase date is saved and is reported as the
    // last purchase date after the restart.
    DateTime date = coins.LastPurchaseDateNoSale;
    Host.quit();
    GameRun.start(1f, fresh: false);
    coins = product<ProductStandardCurrencyLimited>("ProductCoinsOne");
    Assert.Equal(new[] { 1, 0 }, new[] { coins.NumPurchasesNoSale, coins.NumPurchasesSale });
    Assert.Equal(date, coins.LastPurchaseDate);
  }

  [Fact]
  public void a_store_purchase_grants_nothing_unpaid_and_its_currency_and_gifts_once_completed()
  {
    GameRun.start(2f);
    ProductIAPCurrencyPremium pack = product<ProductIAPCurrencyPremium>("ProductStarterPack");
    ProductIAPCurrencyLimited coins = product<ProductIAPCurrencyLimited>("ProductIAPCoinsOne");
    Assert.True(StarterPack.Instance.is_active());
    int premium = amount(PlayerResourceType.CurrencyPremium), limited = amount(PlayerResourceType.CurrencyLimited);
    // This only asks the store; nothing is granted and no store purchase is recorded until
    // completion.
    pack.finalize_purchase();
    Host.run(1f);
    Assert.Equal(premium, amount(PlayerResourceType.CurrencyPremium));
    Assert.False(ProductManager.Instance.HasPurchasedProductIAP);

    // Its gems, gift coins and gift boost at the per-unit prices of the smallest packs ($1.99 for 20, $0.99 for 175).
    Assert.Equal(50 * 1.99f / 20 + 500 * 0.99f / 175 + 10 * 1.99f / 20, pack.Appraisal, 3);
    // Completing the purchase grants all three parts at once and ends the starter pack.
    IAPManager.Instance.complete_purchase_for_test(pack.Offer);
    Assert.Equal(premium + 50, amount(PlayerResourceType.CurrencyPremium));
    Assert.Equal(limited + 500, amount(PlayerResourceType.CurrencyLimited));
    Assert.True(BoostManager.Instance.get_boost(BoostType.MagnetClaw).IsActive);
    Assert.True(ProductManager.Instance.HasPurchasedProductIAP);
    Assert.False(StarterPack.Instance.is_active());

    // A base of 110 times the variant's multiplier 1.5, rounded to a multiple of 25.
    Assert.Equal(175, coins.Amount);
    IAPManager.Instance.complete_purchase_for_test(coins.Offer);
    Assert.Equal(limited + 500 + 175, amount(PlayerResourceType.CurrencyLimited));
  }

  [Fact]
  public void on_sale_an_offer_gives_its_extra_share_and_is_counted_as_a_sale_across_a_restart()
  {
    string offers = Path.Combine(Path.GetTempPath(), "shop_sale_offers.json");
    // Two offers at the same price, 20 gems normally and 24 on sale, with the sale offer listed
    // under a sale that is active now.
    File.WriteAllText(offers, "{\"offers\":[{\"name\":\"CurrencyPremiumVariantOne\",\"price\":\"$1.99\",\"consumable_info\":{\"CurrencyPremium\":20}}," +
      "{\"name\":\"CurrencyPremiumSaleOne\",\"price\":\"$1.99\",\"consumable_info\":{\"CurrencyPremium\":24}}]," +
      "\"sales\":[{\"name\":\"Sale\",\"start\":\"2000-01-01T00:00:00Z\",\"end\":\"2100-01-01T00:00:00Z\",\"offers\":[\"CurrencyPremiumSaleOne\"]}]}");
    string original = IAPManager.OffersFile;
    IAPManager.OffersFile = offers;
    try {
      GameRun.start(2f);
      ProductIAPCurrencyPremium gems = product<ProductIAPCurrencyPremium>("ProductIAPGemsOne");
      Assert.True(gems.IsOnSale);
      // The 4 extra gems over the normal offer's 20 give 0.2 free.
      Assert.Equal(0.2f, gems.get_percent_free(), 3);
      int premium = amount(PlayerResourceType.CurrencyPremium);
      IAPManager.Instance.complete_purchase_for_test(gems.Offer);
      Assert.Equal(premium + 24, amount(PlayerResourceType.CurrencyPremium));
      Host.quit();
      GameRun.start(1f, fresh: false);
      gems = product<ProductIAPCurrencyPremium>("ProductIAPGemsOne");
      // After the restart the purchase is counted as a sale, and its sale date is also the last
      // purchase date.
      Assert.Equal(new[] { 0, 1 }, new[] { gems.NumPurchasesNoSale, gems.NumPurchasesSale });
      Assert.Equal(gems.LastPurchaseDate, gems.LastPurchaseDateSale);
      Assert.NotEqual(default(DateTime), gems.LastPurchaseDateSale);
    } finally {
      IAPManager.OffersFile = original;
    }
  }

  [Fact]
  public void a_saved_sale_end_date_runs_the_sale_and_the_shop_timer_down_offline_only()
  {
    // Online the A/B end date (none) overrides the saved one.
    GameRun.start(0f);
    SaveSystem.set_date("SalesManager::TapjoySale", DateTime.UtcNow.AddHours(1));
    Host.run(1f);
    Assert.False(SaleManager.Instance.is_sale_active(SaleManager.SaleType.TapjoySale));
    Host.quit();
    // Offline, the saved end date applies; the setting is static, hence the finally.
    DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.DISCONNECTED;
    try {
      GameRun.start(0f, fresh: false);
      DateTime end = DateTime.UtcNow.AddSeconds(2);
      SaveSystem.set_date("SalesManager::TapjoySale", end);
      List<bool> changes = new List<bool>();
      SaleManager.on_sale_change_event += (type, active) => changes.Add(active);
      Host.run(0.5f);
      // An end two seconds ahead, with half a second of run time, leaves a display time between
      // 0.5 and 2 seconds.
      Assert.InRange(SaleManager.Instance.get_sale_display_time(SaleManager.SaleType.TapjoySale), 0.5f, 2f);
      // Opening the premium shop from the HUD shows the sale timer, whose label reads 0:00 or
      // 0:01.
      Host.send("HUDTop", "on_add_currency_premium_click", null);
      Host.run(0.6f);
      GameObject sale_text = GameObject.Find("UI/Screens/ScreenShop/SaleTimer/SaleText");
      Assert.Matches("^0:0[0-1]$", sale_text.transform.parent.GetComponent<UILabel>().text);
      Assert.True(sale_text.activeSelf);
      // The sale ends by this machine's clock.
      while (DateTime.UtcNow < end) {
        System.Threading.Thread.Sleep(50);
      }
      // The wait runs on the real clock, and 1.5 more seconds of run time let the sale manager
      // notice the end.
      Host.run(1.5f);
      Assert.False(SaleManager.Instance.is_sale_active(SaleManager.SaleType.TapjoySale));
      Assert.False(sale_text.activeSelf);
      // The last two change events are the sale starting and then ending.
      Assert.Equal(new List<bool> { true, false }, changes.GetRange(changes.Count - 2, 2));
    } finally {
      DeviceUtilities.NetworkSetting = DeviceUtilities.NetworkType.WIFI;
    }
  }

  [Theory]
  [InlineData(-3f, "0:00")]
  [InlineData(59f, "0:59")]
  [InlineData(3661f, "1:01:01")]
  [InlineData(7 * 86400f, "168:00:00")]
  [InlineData(7.1f * 86400f, "8 Days")]
  [InlineData(400 * 86400f, "1 years")]
  [InlineData(1001 * 86400f, "")]
  public void build_timer_shows_minutes_hours_days_years_or_nothing(float seconds, string text)
  {
    // Going by the cases, negative time shows 0:00 and under an hour shows m:ss. Up to exactly 7
    // days shows hours:mm:ss, and beyond that whole days rounded up, so 7.1 days shows 8. 400 days
    // shows a year count, and 1001 days shows nothing.
    Assert.Equal(text, DisplayTimer.build_timer(seconds));
  }

  [Fact]
  public void the_starter_pack_popup_asks_the_store_for_the_pack_and_closes_and_it_stays_unpaid_until_completed()
  {
    // A login reward left pending by an earlier run would come first.
    PopupLoginReward.Pending = false;
    GameRun.start(3f);
    PopupStarterPack popup = PopupManager.Instance.get<PopupStarterPack>();
    Assert.True(popup.IsShowing);
    int premium = amount(PlayerResourceType.CurrencyPremium);
    string log = GameRun.capture(() => { Host.send("UI/Popups/PopupStarterPack", "on_purchase_click", null); Host.run(1f); });
    // The click only asks the store for the pack's offer and closes the popup; the gems come on
    // completion.
    Assert.Contains("IAP purchase CurrencyPremiumPackOne", log);
    Assert.False(popup.IsShowing);
    Assert.Equal(premium, amount(PlayerResourceType.CurrencyPremium));
    IAPManager.Instance.complete_purchase_for_test(StarterPack.Instance.Product.Offer);
    Assert.Equal(premium + 50, amount(PlayerResourceType.CurrencyPremium));
  }

  [Fact]
  public void a_destroyed_sale_timer_stops_listening_for_sale_changes()
  {
    GameRun.start(1f);
    Host.send("HUDTop", "on_add_currency_premium_click", null);
    Host.run(0.5f);
    // Reads the private static event's backing field by reflection; with no subscribers the field
    // is null, which becomes an empty list.
    Func<Delegate[]> listeners = () => ((Delegate)typeof(SaleManager).GetField("on_sale_change_event", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))?.GetInvocationList() ?? new Delegate[0];
    Assert.Contains(listeners(), d => d.Target is DisplayTimer);
    UnityEngine.Object.Destroy(GameObject.Find("UI/Screens/ScreenShop/SaleTimer"));
    // One frame after the destroy, the timer has unsubscribed.
    Host.run(0.1f);
    Assert.DoesNotContain(listeners(), d => d.Target is DisplayTimer);
  }
}
