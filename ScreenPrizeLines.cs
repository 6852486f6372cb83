// Shows the prize lines of the machine in play.
public class ScreenPrizeLines : ScreenBase {
  public MachineType MachineType { get; private set; }

  protected override void on_show_start() {
    MachineType = MachineManager.CurrentMachineType;
  }
}
