// Stand-in for the IAP store plug-in's static facade: offer lookup by offer/sale name, sale state and the purchase/sale events.
using System;

public static class IAPHelper {
  public static event Action<IAPOffer> on_purchase_successful_event;
  public static event Action<IIAPSale, IIAPSale> on_active_sale_changed_event;

  public static bool IsSaleActive {
    get { return IAPManager.Instance.ActiveSale != null; }
  }

  public static void process_sales() {
    IAPManager.Instance.process_sales();
  }

  public static IAPOffer get_offer(string offer_name, string sale_name) {
    return IAPManager.Instance.get_offer(is_on_sale(offer_name, sale_name) ? sale_name : offer_name);
  }

  public static bool is_on_sale(string offer_name, string sale_name) {
    return !string.IsNullOrEmpty(sale_name) && IAPManager.Instance.is_on_sale(sale_name);
  }

  internal static void raise_purchase_successful(IAPOffer offer) {
    on_purchase_successful_event?.Invoke(offer);
  }

  internal static void raise_active_sale_changed(IIAPSale old_sale, IIAPSale new_sale) {
    on_active_sale_changed_event?.Invoke(old_sale, new_sale);
  }
}
