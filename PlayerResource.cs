using System;
using UnityEngine;

/// <summary>
/// One resource of the player's wallet: its amount, starting amount and maximum (0: none).
/// </summary>
public class PlayerResource : MonoBehaviour {
  public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_changed_event;
  public static event Action<PlayerResourceType, int, int, PlayerResourceSource> on_resource_overflow_event;

  [SerializeField]
  private PlayerResourceType m_resource_type;
  [SerializeField]
  protected int m_starting_amount;
  [SerializeField]
  private int m_maximum;

  public PlayerResourceType ResourceType {
    get { return m_resource_type; }
  }

  public int Amount { get; private set; }

  protected string SaveKey {
    get { return "PlayerResource::" + m_resource_type; }
  }

  public virtual void on_setup() {
    Amount = m_starting_amount;
  }

  public virtual void load() {
    Amount = SaveSystem.get_int(SaveKey, m_starting_amount);
  }

  public virtual void save() {
    SaveSystem.set_int(SaveKey, Amount);
  }

  /// <summary>
  /// A gain past the maximum stops at it and raises the overflow event with the part that did not fit.
  /// </summary>
  public virtual void add_amount(int amount, PlayerResourceSource source) {
    int overflow = 0;
    if (m_maximum > 0 && Amount + amount > m_maximum) {
      overflow = Amount + amount - Mathf.Max(m_maximum, Amount);
      amount  -= overflow;
    }

    Amount += amount;

    if (on_resource_changed_event != null) {
      on_resource_changed_event(m_resource_type, Amount, amount, source);
    }

    if (overflow > 0 && on_resource_overflow_event != null) {
      on_resource_overflow_event(m_resource_type, Amount, overflow, source);
    }
  }
}
