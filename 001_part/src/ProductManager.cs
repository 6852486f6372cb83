using UnityEngine;

public class ProductManager : MonoBehaviourSingleton<ProductManager> {
  public bool HasPurchasedProductIAP { // GAP
    get { return false; }
  }

  private void Awake() {
    Instance = this;
  }

  public ProductStandardBoost get_product(BoostType boost_type, PlayerResourceType currency) { // GAP
    return null;
  }

  public ProductIAPCurrencyLimited get_product(ProductIAPCurrencyLimited.Variant variant) { // GAP
    return null;
  }

  public float calculate_price_per_currency(PlayerResourceType type) { // GAP
    return 0.0f;
  }

  public float calculate_price_per_currency_limited() { // GAP
    return 0.0f;
  }

  public float calculate_price_per_currency_premium() { // GAP
    return 0.0f;
  }

  public float get_limited_currency_amount_multiplier(ProductIAPCurrencyLimited.Variant variant) { // GAP
    return 0.0f;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
