/// <summary>
/// The steps of one grab, in order. The grab code compares states by their order and treats Raising
/// through ObjectLostOnReturn as a range, so reordering the members would change which states count
/// as carrying.
/// </summary>
public enum ClawState {
  Idle,
  Opening,
  Lowering,
  Closing,
  Raising,
  WaitingForReturn,
  ObjectLostOnReturn,
  Releasing
}
