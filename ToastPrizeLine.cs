/*
 * Stores the prize line it shows; a tap reports the line, dismisses the toast and opens the prize
 * lines screen.
 */
using System;

// Announces a completed prize line; a tap opens the prize lines screen.
public class ToastPrizeLine : ToastBase {
  public static event Action<PrizeLine> on_prize_line_toaster_activated_event;

  private PrizeLine m_prize_line;

  public bool IsCompleteChoreographyActive {
    // True from the start of the show tweens until dismissal starts.
    get { return m_showing; }
  }

  public void show(PrizeLine prize_line) {
    m_prize_line = prize_line;
    play_tweens();
  }

  public override void on_click() {
    if (on_prize_line_toaster_activated_event != null) {
      on_prize_line_toaster_activated_event(m_prize_line);
    }
    dismiss();
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenPrizeLines>().show();
  }
}
