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
}
