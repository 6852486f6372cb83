/// <summary>
/// The claws page, shown with no behaviour beyond the base screen.
/// </summary>
public class ScreenClaws : ScreenBase {
}
