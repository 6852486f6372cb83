using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenPrizeWheel : ScreenBase {
  public static event Action<LootBase, bool> on_prize_wheel_spin_event;

  /// <summary>
  /// A slot of the wheel and its weight; a slot with no loot gives a prize of the current machine, and weighs
  /// nothing while the current machine has none.
  /// </summary>
  [Serializable]
  private class Slot : IWeightedObject {
    [SerializeField]
    private LootBase m_loot;
    [SerializeField]
    private int m_weight;

    public LootBase Loot {
      get { return m_loot != null ? m_loot : MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize(); }
    }

    public int Weight {
      get { return m_loot != null || MonoBehaviourSingleton<PrizeManager>.Instance.get_current_prizes().Count > 0 ? m_weight : 0; }
    }
  }

  [SerializeField]
  private PlayerResourceChangeData m_spin_cost;
  [SerializeField]
  private PlayerResourceChangeData m_spin_price;
  [SerializeField]
  private List<Slot> m_slots = new List<Slot>();

  /// <summary>
  /// Takes a spin from the wallet (a free spin) or, with none, the premium price (a paid spin; a short wallet is
  /// refused by the resource manager). The loot of a slot drawn by weight is acquired and reported.
  /// </summary>
  public void on_spin_click() {
    PlayerResourceManager wallet = MonoBehaviourSingleton<PlayerResourceManager>.Instance;
    bool free_spin = wallet.spend(m_spin_cost, PlayerResourceSource.PrizeWheel);
    if (!free_spin && !wallet.spend(m_spin_price, PlayerResourceSource.PrizeWheel)) {
      return;
    }

    LootBase loot = WeightedObjectHelper.get_random_object(m_slots).Loot;
    loot.acquire(AcquisitionType.PrizeWheel);

    if (on_prize_wheel_spin_event != null) {
      on_prize_wheel_spin_event(loot, free_spin);
    }
  }
}
