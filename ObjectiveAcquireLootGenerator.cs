/*
 * Serialized settings for loot objectives; generate builds a new ObjectiveAcquireLoot with this
 * generator's id, target loot id and amount, which starts listening at once.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveAcquireLootGenerator : ObjectiveGeneratorBase {
  [SerializeField] private string m_target_loot_id;
  [SerializeField] private int m_amount = 1;

  public ObjectiveAcquireLootGenerator() {
    ObjectiveType = ObjectiveType.AcquireLoot;
  }

  public override ObjectiveBase generate() {
    return new ObjectiveAcquireLoot(UniqueID, m_target_loot_id, m_amount);
  }
}
