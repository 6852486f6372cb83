/*
 * Forwards each input event to every on_input_event subscriber; with none, nothing happens.
 */
using System;

public static class InputHandler {
  public static event Action<InputEventData> on_input_event;

  public static void handle_input(InputEventData data) {
    if (on_input_event != null) {
      on_input_event(data);
    }
  }
}
