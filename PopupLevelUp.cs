/*
 * Shown when a level-up is pending and nothing else is up; the label reads Player.Level at show
 * time, so several gains show only the final level.
 */
using UnityEngine;

public class PopupLevelUp : PopupBase {
  [SerializeField] private UILabel m_label_level;

  public static bool Pending { get; set; }

  public static bool show_if_pending() {
    if (!show_when_free<PopupLevelUp>(Pending)) {
      return false;
    }
    Pending = false;
    return true;
  }

  protected override void on_show_start() {
    base.on_show_start();
    m_label_level.text = MonoBehaviourSingleton<Player>.Instance.Level.ToString();
  }
}
