/*
 * Loot with a serialized utility value, exposed through IUtilityObject.
 */
using UnityEngine;

public class LootCapsule : LootBase, IUtilityObject {
  [SerializeField]
  private float m_utility;

  public float Utility {
    get { return m_utility; }
  }
}
