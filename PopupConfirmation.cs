/*
 * Fills both labels before showing, then on either answer dismisses first and passes the title and
 * message to the matching static event, so a listener can tell which question was answered.
 */
using System;
using UnityEngine;

// Asks a yes/no question; in the editor it stands in for the ad and offer-wall providers.
public class PopupConfirmation : PopupBase {
  public static event Action<string, string> editor_on_popup_confirmation_confirm_event;
  public static event Action<string, string> editor_on_popup_confirmation_decline_event;

  [SerializeField] private UILabel m_label_title;
  [SerializeField] private UILabel m_label_message;

  public void show(string title, string message) {
    m_label_title.text = title;
    m_label_message.text = message;
    show();
  }

  public void on_confirm_click() {
    dismiss();
    if (editor_on_popup_confirmation_confirm_event != null) {
      editor_on_popup_confirmation_confirm_event(m_label_title.text, m_label_message.text);
    }
  }

  public void on_decline_click() {
    dismiss();
    if (editor_on_popup_confirmation_decline_event != null) {
      editor_on_popup_confirmation_decline_event(m_label_title.text, m_label_message.text);
    }
  }

  /// <summary>
  /// Back counts as declining only when the base dismiss went through; the second dismiss inside
  /// on_decline_click returns at once because IsShowing is already false.
  /// </summary>
  public override bool navigate_backwards() {
    if (!base.navigate_backwards()) {
      return false;
    }
    on_decline_click();
    return true;
  }
}
