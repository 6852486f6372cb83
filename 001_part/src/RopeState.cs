public enum RopeState {
  WaitingAtBin
}
