public class InputEventData {
}
