using System.Collections.Generic;
using UnityEngine;

public class CapsuleManager : MonoBehaviourSingleton<CapsuleManager> {
  [SerializeField]
  private CapsuleLock[] m_capsule_locks = new CapsuleLock[0];

  public CapsuleLock[] CapsuleLocks {
    get { return m_capsule_locks; }
  }

  private void Awake() {
    Instance = this;
  }

  public LootCapsule get_capsule(string id) { // GAP
    return null;
  }

  public List<LootCapsule> get_current_capsules() { // GAP
    return new List<LootCapsule>();
  }

  public T get_random_capsule<T>() where T : LootBase { // GAP
    return null;
  }

  public bool is_unlocked(CapsuleType type) { // GAP
    return false;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
