using UnityEngine;

// Holds the toasts and shows them: the prize-line toast on a completed line, the cross-promotion toast when a campaign is ready.
public class Toaster : MonoBehaviour {
  [SerializeField] private ToastPrizeLine m_toast_prize_line;
  [SerializeField] private ToastCrossPromo m_toast_cross_promo;

  public bool IsMissionProgressAnimating { get; private set; }

  public ToastPrizeLine ToastPrizeLine {
    get { return m_toast_prize_line; }
  }

  private void on_prize_line_complete_listener(PrizeLine prize_line, AcquisitionType acquisition_type) {
    m_toast_prize_line.show(prize_line);
  }

  private void Start() {
    PrizeLine.on_prize_line_complete_event += on_prize_line_complete_listener;
    if (CrossPromo.IsCrossPromotionReady) {
      m_toast_cross_promo.show();
    }
  }
}
