public class ScreenPrizeLines : ScreenBase {
  public MachineType MachineType { get; private set; }
}
