public enum SaveKeyType {
  Other
}
