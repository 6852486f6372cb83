using System;
using System.Collections.Generic;

/// <summary>
/// The claws the player owns and the one equipped; claws are addressed by their index in Claws.
/// </summary>
public class ClawInventory : MonoBehaviourSingleton<ClawInventory> {
  private const string SAVE_KEY = "ClawInventory::";

  public static event Action<ClawSaveData> on_claw_sold_event;
  public static event Action<ClawSaveData, ClawSaveData> on_claw_equiped_event;

  private List<ClawSaveData> m_claws = new List<ClawSaveData>();

  public List<ClawSaveData> Claws {
    get { return m_claws; }
  }

  public ClawSaveData EquippedClaw { get; private set; }

  /// <summary>
  /// The first claw owned is equipped at once.
  /// </summary>
  public void add_claw(ClawSaveData claw) {
    m_claws.Add(claw);

    if (EquippedClaw == null) {
      equip(m_claws.Count - 1);
    }
  }

  public void equip(int index) {
    ClawSaveData previous = EquippedClaw;
    if (index < 0 || index >= m_claws.Count || m_claws[index] == previous) {
      return;
    }

    EquippedClaw = m_claws[index];

    if (on_claw_equiped_event != null) {
      on_claw_equiped_event(EquippedClaw, previous);
    }
  }

  /// <summary>
  /// The equipped claw cannot be sold.
  /// </summary>
  public void sell(int index) {
    if (index < 0 || index >= m_claws.Count || m_claws[index] == EquippedClaw) {
      return;
    }

    ClawSaveData claw = m_claws[index];
    m_claws.RemoveAt(index);
    PlayerResourceManager.Instance.add_amount(ClawHelper.Instance.get_sell_value(claw), PlayerResourceSource.SellClaw);

    if (on_claw_sold_event != null) {
      on_claw_sold_event(claw);
    }
  }

  /// <summary>
  /// Pays the upgrade cost of the claw's level; refused when every attribute is full or the player
  /// cannot pay (the resource manager reports the refused spend).
  /// </summary>
  public void upgrade(int index) {
    if (index < 0 || index >= m_claws.Count || !m_claws[index].CanUpgrade) {
      return;
    }

    ClawSaveData claw = m_claws[index];
    PlayerResourceChangeData cost = ClawHelper.Instance.get_upgrade_cost(claw);
    if (PlayerResourceManager.Instance.spend(cost, PlayerResourceSource.ClawAttributeUpgrade)) {
      claw.upgrade(ClawHelper.Instance.AttributePointsPerLevel);
    }
  }

  public void load() {
    m_claws.Clear();
    for (int i = 0, count = SaveSystem.get_int(SAVE_KEY + "Count", 0); i < count; i++) {
      ClawSaveData claw = new ClawSaveData();
      claw.load(SAVE_KEY + i + "::");
      m_claws.Add(claw);
    }

    int equipped = SaveSystem.get_int(SAVE_KEY + "Equipped", -1);
    EquippedClaw = (equipped >= 0 && equipped < m_claws.Count) ? m_claws[equipped] : null;
  }

  public void save() {
    SaveSystem.set_int(SAVE_KEY + "Count", m_claws.Count);
    for (int i = 0; i < m_claws.Count; i++) {
      m_claws[i].save(SAVE_KEY + i + "::");
    }
    SaveSystem.set_int(SAVE_KEY + "Equipped", m_claws.IndexOf(EquippedClaw));
  }
}
