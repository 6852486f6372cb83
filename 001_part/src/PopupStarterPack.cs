using System;

public class PopupStarterPack : PopupBase {
  public static event Action on_popup_starter_pack_shown_from_pending_event;

  public static bool Pending { get; set; }

  public static bool show_if_pending() { // GAP
    return false;
  }
}
