public enum MachineExcitementAnimationType {
}
