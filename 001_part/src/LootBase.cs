using System;
using UnityEngine;

public class LootBase : MonoBehaviour {
  public static event Action<LootEventData> on_loot_acquired_event;

  [SerializeField]
  private string m_unique_id;

  public string UniqueID {
    get { return m_unique_id; }
  }
}
