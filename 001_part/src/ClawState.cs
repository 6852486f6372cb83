public enum ClawState {
  Opening,
  WaitingForReturn,
  ObjectLostOnReturn
}
