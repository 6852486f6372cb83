/*
 * Shown from the pending flag only while the starter pack is active; a static event marks that
 * path, unlike a direct show(). Purchasing finalizes the pack's product, then dismisses.
 */
using System;

public class PopupStarterPack : PopupBase {
  public static event Action on_popup_starter_pack_shown_from_pending_event;

  public static bool Pending { get; set; }

  // Only offered while the starter pack can still be bought.
  public static bool show_if_pending() {
    if (!show_when_free<PopupStarterPack>(Pending && StarterPack.Instance.is_active())) {
      return false;
    }
    Pending = false;
    if (on_popup_starter_pack_shown_from_pending_event != null) {
      on_popup_starter_pack_shown_from_pending_event();
    }
    return true;
  }

  public void on_purchase_click() {
    StarterPack.Instance.Product.finalize_purchase();
    dismiss();
  }
}
