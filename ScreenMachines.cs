public class ScreenMachines : ScreenBase {
  /// <summary>
  /// The machine choice: a switch while a machine is already set up replaces its objects (force).
  /// </summary>
  public void on_machine_click(MachineType type) {
    Main.Instance.setup_machine(MonoBehaviourSingleton<MachineManager>.Instance.Machines.Find(x => x.MachineType == type), Main.IsWorldSetup);
    dismiss();
  }
}
