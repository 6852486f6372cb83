using System;
using System.Collections;
using System.Globalization;
using System.Text;

public static class JSONUtility {
  // Objects decode to Hashtable, arrays to ArrayList, numbers to double; text that is not JSON gives null.
  public static object decode_json(string json) {
    if (string.IsNullOrEmpty(json)) {
      return null;
    }
    int index = 0;
    try {
      object value = parse_value(json, ref index);
      skip_white_space(json, ref index);
      return index == json.Length ? value : null;
    }
    catch (FormatException) {
      return null;
    }
  }

  private static void skip_white_space(string json, ref int index) {
    while (index < json.Length && char.IsWhiteSpace(json[index])) {
      ++index;
    }
  }

  private static char next_char(string json, ref int index) {
    skip_white_space(json, ref index);
    if (index >= json.Length) {
      throw new FormatException();
    }
    return json[index];
  }

  private static void expect(string json, ref int index, string word) {
    if (string.CompareOrdinal(json, index, word, 0, word.Length) != 0) {
      throw new FormatException();
    }
    index += word.Length;
  }

  private static object parse_value(string json, ref int index) {
    char c = next_char(json, ref index);
    switch (c) {
      case '{':
        return parse_object(json, ref index);
      case '[':
        return parse_array(json, ref index);
      case '"':
        return parse_string(json, ref index);
      case 't':
        expect(json, ref index, "true");
        return true;
      case 'f':
        expect(json, ref index, "false");
        return false;
      case 'n':
        expect(json, ref index, "null");
        return null;
      default:
        return parse_number(json, ref index);
    }
  }

  private static Hashtable parse_object(string json, ref int index) {
    Hashtable table = new Hashtable();
    ++index;
    if (next_char(json, ref index) == '}') {
      ++index;
      return table;
    }
    while (true) {
      if (next_char(json, ref index) != '"') {
        throw new FormatException();
      }
      string key = parse_string(json, ref index);
      if (next_char(json, ref index) != ':') {
        throw new FormatException();
      }
      ++index;
      table[key] = parse_value(json, ref index);
      char c = next_char(json, ref index);
      ++index;
      if (c == '}') {
        return table;
      }
      if (c != ',') {
        throw new FormatException();
      }
    }
  }

  private static ArrayList parse_array(string json, ref int index) {
    ArrayList list = new ArrayList();
    ++index;
    if (next_char(json, ref index) == ']') {
      ++index;
      return list;
    }
    while (true) {
      list.Add(parse_value(json, ref index));
      char c = next_char(json, ref index);
      ++index;
      if (c == ']') {
        return list;
      }
      if (c != ',') {
        throw new FormatException();
      }
    }
  }

  private static string parse_string(string json, ref int index) {
    StringBuilder builder = new StringBuilder();
    ++index;
    while (index < json.Length) {
      char c = json[index++];
      if (c == '"') {
        return builder.ToString();
      }
      if (c != '\\') {
        builder.Append(c);
        continue;
      }
      if (index >= json.Length) {
        break;
      }
      char escaped = json[index++];
      switch (escaped) {
        case 'b': builder.Append('\b'); break;
        case 'f': builder.Append('\f'); break;
        case 'n': builder.Append('\n'); break;
        case 'r': builder.Append('\r'); break;
        case 't': builder.Append('\t'); break;
        case 'u':
          if (index + 4 > json.Length) {
            throw new FormatException();
          }
          builder.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
          index += 4;
          break;
        default: builder.Append(escaped); break;
      }
    }
    throw new FormatException();
  }

  private static double parse_number(string json, ref int index) {
    int start = index;
    while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0) {
      ++index;
    }
    double value;
    if (index == start || !double.TryParse(json.Substring(start, index - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
      throw new FormatException();
    }
    return value;
  }
}
