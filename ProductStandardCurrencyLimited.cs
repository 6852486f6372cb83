using UnityEngine;

public class ProductStandardCurrencyLimited : ProductBase {
  [SerializeField]
  private ProductStandardCurrencyLimitedVariant m_product_variant;
  [SerializeField]
  private PlayerResourceChangeData m_price;
  [SerializeField]
  private int m_amount;

  public ProductStandardCurrencyLimitedVariant ProductVariant {
    get { return m_product_variant; }
  }

  public PlayerResourceChangeData Price {
    get { return m_price; }
  }

  public int Amount {
    get { return m_amount; }
  }

  /// <summary>
  /// Spends the price and grants the limited currency; a price the player cannot cover is refused
  /// by the resource manager and nothing is bought.
  /// </summary>
  public override void finalize_purchase() {
    if (!PlayerResourceManager.Instance.spend(m_price, get_shop_source(m_price))) {
      return;
    }

    PlayerResourceManager.Instance.add_amount(PlayerResourceType.CurrencyLimited, m_amount, get_shop_source(m_price));
    base.finalize_purchase();
  }
}
