using System;
using System.Collections.Generic;
using UnityEngine;

public class CapsuleManager : MonoBehaviourSingleton<CapsuleManager> {
  [SerializeField]
  private CapsuleLock[] m_capsule_locks = new CapsuleLock[0];

  private List<LootCapsule> m_capsules = new List<LootCapsule>();

  public CapsuleLock[] CapsuleLocks {
    get { return m_capsule_locks; }
  }

  public LootCapsule get_capsule(string id) {
    return m_capsules.Find(x => x.UniqueID == id);
  }

  /// <summary>
  /// The capsules of the kinds unlocked so far.
  /// </summary>
  public List<LootCapsule> get_current_capsules() {
    return m_capsules.FindAll(x => is_unlocked(get_capsule_type(x)));
  }

  /// <summary>
  /// A current capsule of kind T picked by utility; null if there is none.
  /// </summary>
  public T get_random_capsule<T>() where T : LootBase {
    return UtilityHelper.get_random_object(get_current_capsules().FindAll(x => x is T)) as T;
  }

  /// <summary>
  /// A kind unlocks after its lock's number of grabs; a kind without a lock is always unlocked.
  /// </summary>
  public bool is_unlocked(CapsuleType type) {
    CapsuleLock capsule_lock = Array.Find(m_capsule_locks, x => x.CapsuleType == type);

    return capsule_lock == null || Statistics.NumGrabAttempts >= capsule_lock.UnlockGrabs;
  }

  public void on_setup() {
    m_capsules = new List<LootCapsule>(GetComponentsInChildren<LootCapsule>(true));
  }

  // Unlocks follow the grab statistics and the mystery reward keeps its own save key: nothing else to keep.
  public void load() {
  }

  public void save() {
  }

  private static CapsuleType get_capsule_type(LootCapsule capsule) {
    if (capsule is LootCapsuleBoost) {
      return CapsuleType.Boost;
    }
    if (capsule is LootCapsuleClaw) {
      return CapsuleType.Claw;
    }
    if (capsule is LootCapsuleMysteryReward) {
      return CapsuleType.MysteryReward;
    }
    return CapsuleType.Resource;
  }
}
