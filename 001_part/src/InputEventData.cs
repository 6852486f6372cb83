using System;

public class InputEventData {
}
