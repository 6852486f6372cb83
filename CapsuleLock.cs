/*
 * A serializable pairing of a capsule kind with the number of grab attempts it needs before it
 * unlocks, set in the inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class CapsuleLock {
  [SerializeField]
  private CapsuleType m_capsule_type;
  [SerializeField]
  private int m_unlock_grabs;

  public CapsuleType CapsuleType {
    get { return m_capsule_type; }
  }

  public int UnlockGrabs {
    get { return m_unlock_grabs; }
  }
}
