/*
 * Acquires the loot looked up by its stored id as a mission reward, and saves that id under the
 * save key plus "LootID".
 */
using System;
using UnityEngine;

[Serializable]
public class RewardLoot : RewardBase {
  [SerializeField] private string m_loot_id;

  public string LootID {
    get { return m_loot_id; }
  }

  public override void activate() {
    GameHelper.get_loot(m_loot_id).acquire(AcquisitionType.MissionReward);
  }

  public override void save(string save_key) {
    base.save(save_key);
    SaveSystem.set_string(save_key + "LootID", m_loot_id);
  }

  public override void load(string save_key) {
    // A missing key leaves the id empty.
    m_loot_id = SaveSystem.get_string(save_key + "LootID", string.Empty);
  }
}
