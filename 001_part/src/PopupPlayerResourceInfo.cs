using System;

public class PopupPlayerResourceInfo : PopupBase {
  public static event Action<PlayerResourceType, bool> on_popup_player_resource_info_confirmation_declined_event;

  public void show(PlayerResourceType type) { // GAP
    show();
  }
}
