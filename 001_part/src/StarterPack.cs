using System;

public class StarterPack {
  public static event Action on_starter_pack_initialized_event;

  private static StarterPack s_instance;

  private ProductIAP m_product;

  public static StarterPack Instance {
    get {
      if (s_instance == null) {
        s_instance = new StarterPack();
      }
      return s_instance;
    }
  }

  public void initialize(ProductIAP product) {
    m_product = product;
    if (is_active() && on_starter_pack_initialized_event != null) {
      on_starter_pack_initialized_event();
    }
  }

  // On offer while the store sells it and it has not been bought.
  public bool is_active() {
    return m_product != null && m_product.Offer != null && m_product.NumPurchases == 0;
  }
}
