/*
 * Serializable pair of a resource type and an amount that PlayerResourceManager reads in
 * has_amount, add_amount and spend, with spend negating it.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerResourceChangeData {
  [SerializeField]
  private PlayerResourceType m_resource_type;
  [SerializeField]
  private int m_change_amount;

  public PlayerResourceType ResourceType {
    get { return m_resource_type; }
  }

  public int ChangeAmount {
    get { return m_change_amount; }
  }
}
