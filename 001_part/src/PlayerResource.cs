using System;
using UnityEngine;

public class PlayerResource : MonoBehaviour {
  public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_changed_event;
  public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_overflow_event;

  [SerializeField]
  protected int m_starting_amount;

  public virtual void on_setup() { // GAP
  }
}
