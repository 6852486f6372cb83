// Stand-in for the test-automation hook: request(menu) writes the menu's data as one JSON line "AUTOMATION <menu> <json>" to standard output.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

public abstract class AutomationDataRequestMenu : MonoBehaviour {
  private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions {
    IncludeFields = true,
    ReferenceHandler = ReferenceHandler.IgnoreCycles,
    Converters = { new JsonStringEnumConverter() }
  };

  protected abstract Dictionary<string, object> on_general_status_menu();
  protected abstract Dictionary<string, object> on_resources_menu();
  protected abstract Dictionary<string, object> on_screens_menu();
  protected abstract Dictionary<string, object> on_buttons_menu();

  public void request(string menu) {
    Dictionary<string, object> data;
    switch (menu) {
      case "general_status": data = on_general_status_menu(); break;
      case "resources": data = on_resources_menu(); break;
      case "screens": data = on_screens_menu(); break;
      case "buttons": data = on_buttons_menu(); break;
      default:
        Debug.LogWarning("AUTOMATION unknown menu " + menu);
        return;
    }
    Console.WriteLine("AUTOMATION " + menu + " " + JsonSerializer.Serialize(data, s_options));
  }
}
