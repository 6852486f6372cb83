/*
 * On acquisition asks BoostManager to try its boost type, marked as activated by a capsule.
 */
using UnityEngine;

public class LootCapsuleBoost : LootCapsule {
  [SerializeField]
  private BoostType m_boost_type;

  protected override void grant() {
    MonoBehaviourSingleton<BoostManager>.Instance.try_activate_boost(m_boost_type, BoostActivationType.Capsule);
  }
}
