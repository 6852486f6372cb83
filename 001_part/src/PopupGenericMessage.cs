using UnityEngine;

public class PopupGenericMessage : PopupBase {
  [SerializeField] private UILabel m_label_title;
  [SerializeField] private UILabel m_label_message;

  public void show(string title, string message) {
    if (m_label_title != null) {
      m_label_title.text = title;
    }
    if (m_label_message != null) {
      m_label_message.text = message;
    }
    show();
  }
}
