/// <summary>
/// An enum declaring no named members.
/// </summary>
public enum MachineExcitementAnimationType {
}
