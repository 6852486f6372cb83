using UnityEngine;

public class Toaster : MonoBehaviour {
  [SerializeField] private ToastPrizeLine m_toast_prize_line;

  public bool IsMissionProgressAnimating { get; private set; }

  public ToastPrizeLine ToastPrizeLine {
    get { return m_toast_prize_line; }
  }
}
