/*
 * Holds the LootPrize components below this object, gathered in on_setup, and answers queries by
 * machine and line, by ID or by current machine. The random pick draws a rarity first, so the
 * serialized weights set each rarity's odds rather than each prize's. Prize counts load and save
 * under one shared key prefix, and on_setup must come before either.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PrizeManager : MonoBehaviourSingleton<PrizeManager> {
  private const string COUNT_SAVE_KEY = "PrizeManager::Count::";

  /// <summary>
  /// Spawn weight of the prizes of one rarity.
  /// </summary>
  [Serializable]
  private class RarityWeight : IWeightedObject {
    [SerializeField]
    private PrizeRarity m_rarity;
    [SerializeField]
    private int m_weight;

    public PrizeRarity Rarity {
      get { return m_rarity; }
    }

    public int Weight {
      get { return m_weight; }
    }
  }

  [SerializeField]
  private List<RarityWeight> m_rarity_weights = new List<RarityWeight>();

  private List<LootPrize> m_prizes = new List<LootPrize>();

  public List<LootPrize> get_prizes(MachineType machine, PrizeLineType prize_line, SortType sort) {
    List<LootPrize> prizes = m_prizes.FindAll(x => x.MachineType == machine && x.PrizeLineType == prize_line);

    // Ordinal comparison keeps the order the same under every device culture; any other SortType
    // leaves the children's order.
    if (sort == SortType.DisplayName) {
      prizes.Sort((a, b) => string.CompareOrdinal(a.ObjectName, b.ObjectName));
    }

    return prizes;
  }

  /// <summary>
  /// Null when no prize has the ID; the first match wins if two share it.
  /// </summary>
  public LootPrize get_prize(string id) {
    return m_prizes.Find(x => x.UniqueID == id);
  }

  public List<LootPrize> get_current_prizes() {
    return m_prizes.FindAll(x => x.MachineType == MachineManager.CurrentMachineType);
  }

  /// <summary>
  /// Picks a rarity by weight among those the current machine has, then one of its prizes; null if
  /// the machine has none.
  /// </summary>
  public LootPrize get_random_current_prize() {
    List<LootPrize> prizes = get_current_prizes();
    // Rarities with no prize on the current machine are filtered out before the weighted draw, so
    // a rarity it returns always has at least one prize to pick from.
    RarityWeight rarity = WeightedObjectHelper.get_random_object(m_rarity_weights.FindAll(x => prizes.Exists(y => y.Rarity == x.Rarity)));

    return rarity == null ? null : GameHelper.get_random_entry(prizes.FindAll(x => x.Rarity == rarity.Rarity));
  }

  public void on_setup() {
    // Inactive children are included, and the list is replaced rather than appended to, so a
    // repeated setup does not duplicate prizes.
    m_prizes = new List<LootPrize>(GetComponentsInChildren<LootPrize>(true));
  }

  public void load() {
    m_prizes.ForEach(x => x.load(COUNT_SAVE_KEY));
  }

  public void save() {
    m_prizes.ForEach(x => x.save(COUNT_SAVE_KEY));
  }
}
