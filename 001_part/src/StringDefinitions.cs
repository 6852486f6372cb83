public class StringDefinitions {
  public static string build_description(ObjectiveBase objective) { // GAP
    return string.Empty;
  }

  public static string build_description(PlayerResourceType type, bool flag) { // GAP
    return string.Empty;
  }
}
