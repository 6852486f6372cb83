/// <summary>
/// Carries no data; JoystickManager passes a new one per input.
/// </summary>
public class InputEventData {
}
