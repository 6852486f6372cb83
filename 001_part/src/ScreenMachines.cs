public class ScreenMachines : ScreenBase {
}
