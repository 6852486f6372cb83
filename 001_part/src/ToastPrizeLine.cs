using System;

public class ToastPrizeLine : ToastBase {
  public static event Action<PrizeLine> on_prize_line_toaster_activated_event;

  public bool IsCompleteChoreographyActive { get; private set; }
}
