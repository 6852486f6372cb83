public enum MachineType {
  None = -1,
  MachineCandyDLC
}
