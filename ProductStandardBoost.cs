using System;
using UnityEngine;

public class ProductStandardBoost : ProductBase {
  public static event Action<ProductStandardBoost> on_boost_purchased_event;

  [SerializeField]
  private BoostType m_boost_type;
  [SerializeField]
  private PlayerResourceChangeData m_price;

  public BoostType BoostType {
    get { return m_boost_type; }
  }

  public PlayerResourceChangeData Price {
    get { return m_price; }
  }

  /// <summary>
  /// Spends the price and activates the boost for its shop duration; a price the player cannot
  /// cover is refused by the resource manager and nothing is bought.
  /// </summary>
  public override void finalize_purchase() {
    if (!PlayerResourceManager.Instance.spend(m_price, get_shop_source(m_price))) {
      return;
    }

    BoostManager.Instance.get_boost(m_boost_type).activate(BoostActivationType.Shop);
    base.finalize_purchase();

    if (on_boost_purchased_event != null) {
      on_boost_purchased_event(this);
    }
  }
}
