public enum ResourceID {
}
