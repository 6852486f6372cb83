/*
 * Tests the automation bridge. request sends a menu name to the Automation object, picks from the
 * captured log the line starting with "AUTOMATION <menu> ", and parses the rest as JSON. The
 * single test compares the answers for screens, buttons and resources with the game's own state
 * before and after a prize is won and gems are added.
 */
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class AutomationTests
{
  // The tool's bridge delivers a request by menu name; the answer is one JSON line on standard output.
  static JsonElement request(string menu)
  {
    string prefix = "AUTOMATION " + menu + " ";
    // Single throws unless exactly one output line carries the prefix, so each request must be
    // answered once.
    string line = GameRun.capture(() => Host.send("Automation", "request", menu)).Split('\n').Single(x => x.StartsWith(prefix));
    return JsonDocument.Parse(line.Substring(prefix.Length)).RootElement;
  }

  [Fact]
  public void resources_and_screens_answer_with_the_current_game_state()
  {
    GameRun.start(2f);
    JsonElement screens = request("screens");
    // Just after start no screen is current, yet a popup is, and buttons answers JSON null.
    Assert.Equal("", screens.GetProperty("CurrentScreen").GetString());
    Assert.Equal(PopupManager.Instance.get_top_popup().GetType().Name, screens.GetProperty("CurrentPopup").GetString());
    Assert.Equal(JsonValueKind.Null, request("buttons").ValueKind);
    PopupManager.Instance.dismiss_all();
    Host.send("UI/Screens/ScreenMachines", "on_machine_click", "MachineArcade");
    Host.run(1f);
    LootPrize prize = (LootPrize)WorldObjectFactory.Instance.SpawnedObjects.Find(x => x.LootReference is LootPrize).LootReference;
    // Triggering the prize's contact with the bin wins it. One step lets that be processed before
    // the gem snapshot.
    Host.trigger("WorldObjectFactory/" + prize.UniqueID, "AcquisitionBin");
    Host.step();
    JsonElement gems = request("resources").GetProperty("Gems");
    PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyPremium, 5, PlayerResourceSource.IAP);

    JsonElement resources = request("resources");
    foreach (string count in new[] { "TotalCount", "CurrentCount" }) {
      Assert.Equal(gems.GetProperty(count).GetInt32() + 5, resources.GetProperty("Gems").GetProperty(count).GetInt32());
    }
    Assert.Equal(1, resources.GetProperty("Prizes").GetProperty("TotalCount").GetInt32());
    // Picks the reply's prize line whose Name is the display name of the line matching the prize's
    // type and machine.
    JsonElement line = resources.GetProperty("Prizes").GetProperty("PrizeLines").EnumerateArray().Single(x => x.GetProperty("Name").GetString() == PrizeLineManager.Instance.PrizeLines.Find(l => l.PrizeLineType == prize.PrizeLineType && l.MachineType == prize.MachineType).DisplayName);
    Assert.Equal(1, line.GetProperty("CurrentCount").GetProperty(prize.ObjectName).GetInt32());
    Assert.Equal(4, resources.GetProperty("PrizeLines").GetArrayLength());
    screens = request("screens");
    Assert.Equal("ScreenMachineMachineArcade", screens.GetProperty("CurrentScreen").GetString());
    Assert.Equal("", screens.GetProperty("CurrentPopup").GetString());

    Host.send("HUDBottom", "on_button_shop_click", null);
    Host.run(1f);
    Assert.Equal("ScreenShopBoosts", request("screens").GetProperty("CurrentScreen").GetString());
  }
}
