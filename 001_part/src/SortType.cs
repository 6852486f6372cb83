public enum SortType {
  DisplayName
}
