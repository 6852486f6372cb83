/*
 * A collectible prize whose acquisition only increments PrizeCount. sell trades units back for the
 * sell value per unit and raises the sold event, while save and load persist the count under the
 * given key followed by the prize's UniqueID.
 */
using System;
using UnityEngine;

public class LootPrize : LootBase {
  public static event Action<LootPrize, int> on_prizes_sold_event;

  [SerializeField]
  private PrizeRarity m_rarity;
  [SerializeField]
  private string m_object_name;
  [SerializeField]
  private MachineType m_machine_type;
  [SerializeField]
  private PrizeLineType m_prize_line_type;
  [SerializeField]
  private PlayerResourceChangeData m_sell_value;

  public PrizeRarity Rarity {
    get { return m_rarity; }
  }

  public string ObjectName {
    get { return m_object_name; }
  }

  /// <summary>
  /// How many of this prize the player holds.
  /// </summary>
  public int PrizeCount { get; private set; }

  public MachineType MachineType {
    get { return m_machine_type; }
  }

  public PrizeLineType PrizeLineType {
    get { return m_prize_line_type; }
  }

  public PlayerResourceChangeData SellValue {
    get { return m_sell_value; }
  }

  public void save(string save_key) {
    // The key is save_key plus UniqueID, so prizes sharing a prefix need distinct ids or they
    // overwrite each other.
    SaveSystem.set_int(save_key + UniqueID, PrizeCount);
  }

  public void load(string save_key) {
    // A prize never saved loads with a count of 0.
    PrizeCount = SaveSystem.get_int(save_key + UniqueID, 0);
  }

  /// <summary>
  /// Sells count of this prize for its SellValue each; a count below 1 or above PrizeCount is refused.
  /// </summary>
  public void sell(int count) {
    if (count < 1 || count > PrizeCount) {
      return;
    }

    // The count drops before payment; the sold event fires only after both.
    PrizeCount -= count;
    // Example: selling 3 with a sell value of 50 adds 150 of that resource.
    MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_sell_value.ResourceType, m_sell_value.ChangeAmount * count, PlayerResourceSource.SellPrize);

    if (on_prizes_sold_event != null) {
      on_prizes_sold_event(this, count);
    }
  }

  protected override void grant() {
    // The increment stays in memory until save is called.
    PrizeCount++;
  }
}
