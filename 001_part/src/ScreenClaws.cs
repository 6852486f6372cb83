public class ScreenClaws : ScreenBase {
}
