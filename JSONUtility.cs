/*
 * Parses JSON text with System.Text.Json and rebuilds it recursively as untyped Hashtable,
 * ArrayList and primitive values.
 */
using System.Collections;
using System.Text.Json;

public static class JSONUtility {
  // Objects decode to Hashtable, arrays to ArrayList, numbers to double; text that is not JSON gives null.
  public static object decode_json(string json) {
    // Null or empty input returns null before any parse is tried.
    if (string.IsNullOrEmpty(json)) {
      return null;
    }
    try {
      // The using block disposes the document; convert has already copied every value out, so the
      // result outlives it.
      using (JsonDocument document = JsonDocument.Parse(json)) {
        return convert(document.RootElement);
      }
    }
    catch (JsonException) {
      return null;
    }
  }

  private static object convert(JsonElement element) {
    switch (element.ValueKind) {
      case JsonValueKind.Object:
        Hashtable table = new Hashtable();
        foreach (JsonProperty property in element.EnumerateObject()) {
          // A repeated key keeps its last value, since the indexer overwrites earlier ones.
          table[property.Name] = convert(property.Value);
        }
        return table;
      case JsonValueKind.Array:
        ArrayList list = new ArrayList();
        foreach (JsonElement entry in element.EnumerateArray()) {
          list.Add(convert(entry));
        }
        return list;
      case JsonValueKind.String:
        return element.GetString();
      case JsonValueKind.Number:
        // Every number, integral or not, becomes a double: 3 gives 3.0.
        return element.GetDouble();
      case JsonValueKind.True:
        return true;
      case JsonValueKind.False:
        return false;
      default:
        // JSON null takes this branch and becomes null.
        return null;
    }
  }
}
