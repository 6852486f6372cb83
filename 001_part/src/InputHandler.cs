using System;

public static class InputHandler {
  public static event Action<InputEventData> on_input_event;
}
