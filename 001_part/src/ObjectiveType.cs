public enum ObjectiveType {
  AcquireLoot
}
