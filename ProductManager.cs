using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The shop: the ProductBase components below this object.
/// </summary>
public class ProductManager : MonoBehaviourSingleton<ProductManager> {
  // Limited currency amount multiplier of each variant, from One up.
  [SerializeField]
  private float[] m_limited_currency_amount_multipliers = new float[0];

  private ProductBase[] m_products = new ProductBase[0];

  public bool HasPurchasedProductIAP {
    get { return m_products.Any(p => p is ProductIAP && p.NumPurchases > 0); }
  }

  public ProductStandardBoost get_product(BoostType boost_type, PlayerResourceType currency) {
    return m_products.OfType<ProductStandardBoost>().FirstOrDefault(p => p.BoostType == boost_type && p.Price.ResourceType == currency);
  }

  public ProductIAPCurrencyLimited get_product(ProductIAPCurrencyLimited.Variant variant) {
    return m_products.OfType<ProductIAPCurrencyLimited>().FirstOrDefault(p => p.ProductVariant == variant);
  }

  /// <summary>
  /// Real money per unit of the currency at the store price of the first in-app product selling it; 0 without one.
  /// </summary>
  public float calculate_price_per_currency(PlayerResourceType type) {
    ProductIAP product = m_products.OfType<ProductIAP>().FirstOrDefault(p => p.PlayerResourceType == type && p.Offer != null);
    float price;
    if (product == null || product.Amount <= 0 || !float.TryParse(new string(product.DisplayPrice.Where(c => char.IsDigit(c) || c == '.').ToArray()), NumberStyles.Float, CultureInfo.InvariantCulture, out price)) {
      return 0.0f;
    }
    return price / product.Amount;
  }

  public float calculate_price_per_currency_limited() {
    return calculate_price_per_currency(PlayerResourceType.CurrencyLimited);
  }

  public float calculate_price_per_currency_premium() {
    return calculate_price_per_currency(PlayerResourceType.CurrencyPremium);
  }

  public float get_limited_currency_amount_multiplier(ProductIAPCurrencyLimited.Variant variant) {
    int index = (int)variant - 1;
    return index >= 0 && index < m_limited_currency_amount_multipliers.Length ? m_limited_currency_amount_multipliers[index] : 1.0f;
  }

  public void on_setup() {
    m_products = GetComponentsInChildren<ProductBase>(true);
    foreach (ProductBase product in m_products) {
      product.on_setup();
    }
    Main.on_login_event += on_login_listener;
  }

  public void load() {
    foreach (ProductBase product in m_products) {
      product.load();
    }
  }

  public void save() {
    foreach (ProductBase product in m_products) {
      product.save();
    }
  }

  // The premium pack is the starter pack; it is offered once the date is known.
  private void on_login_listener() {
    StarterPack.Instance.initialize(m_products.OfType<ProductIAPCurrencyPremium>().FirstOrDefault(p => p.ProductVariant >= ProductIAPCurrencyPremium.Variant.PackOne));
  }
}
