public enum ObjectiveType {
}
