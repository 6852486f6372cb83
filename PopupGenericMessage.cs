/*
 * Sets the title and message labels before showing, so the show tweens play with the new text.
 */
using UnityEngine;

public class PopupGenericMessage : PopupBase {
  [SerializeField] private UILabel m_label_title;
  [SerializeField] private UILabel m_label_message;

  public void show(string title, string message) {
    m_label_title.text = title;
    m_label_message.text = message;
    show();
  }
}
