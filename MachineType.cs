/// <summary>
/// Machine kinds; None (-1) stands for no current machine, the rest count from 0.
/// </summary>
public enum MachineType {
  None = -1,
  MachineArcade,
  MachineJungle,
  MachineCandyDLC
}
