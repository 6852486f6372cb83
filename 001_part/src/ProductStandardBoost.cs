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
}
