/*
 * Remembers the short resource type so that a decline can report it through the static event;
 * confirming opens the shop's boosts page and does not raise that event.
 */
using System;
using UnityEngine;

// Tells the player a resource ran short and offers the shop.
public class PopupPlayerResourceInfo : PopupBase {
  public static event Action<PlayerResourceType, bool> on_popup_player_resource_info_confirmation_declined_event;

  [SerializeField] private UILabel m_label_message;

  private PlayerResourceType m_type;

  public void show(PlayerResourceType type) {
    m_type = type;
    m_label_message.text = string.Format("Not enough {0}!", StringDefinitions.build_description(type, true));
    show();
  }

  public void on_confirm_click() {
    dismiss();
    MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.Boosts);
  }

  public void on_decline_click() {
    dismiss();
    if (on_popup_player_resource_info_confirmation_declined_event != null) {
      on_popup_player_resource_info_confirmation_declined_event(m_type, true);
    }
  }

  /// <summary>
  /// Back declines only when the base dismiss succeeded; the dismiss inside on_decline_click then
  /// returns at once, and the event still fires with the type.
  /// </summary>
  public override bool navigate_backwards() {
    if (!base.navigate_backwards()) {
      return false;
    }
    on_decline_click();
    return true;
  }
}
