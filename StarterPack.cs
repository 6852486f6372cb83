using System;

public class StarterPack : Singleton<StarterPack> {
  public static event Action on_starter_pack_initialized_event;

  private ProductIAP m_product;

  public ProductIAP Product {
    get { return m_product; }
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
