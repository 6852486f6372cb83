/// <summary>
/// Sort orders; only by display name.
/// </summary>
public enum SortType {
  DisplayName
}
