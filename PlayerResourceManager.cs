using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's wallet: the PlayerResource components below this object, one per resource type.
/// </summary>
public class PlayerResourceManager : MonoBehaviourSingleton<PlayerResourceManager> {
  public static event Action<PlayerResourceType, int> on_resource_remove_failed_event;

  private Dictionary<PlayerResourceType, PlayerResource> m_resources = new Dictionary<PlayerResourceType, PlayerResource>();

  public int get_amount(PlayerResourceType type) {
    PlayerResource resource;
    return m_resources.TryGetValue(type, out resource) ? resource.Amount : 0;
  }

  public bool has_amount(PlayerResourceChangeData data) {
    return get_amount(data.ResourceType) >= data.ChangeAmount;
  }

  /// <summary>
  /// A removal the amount cannot cover is refused: nothing changes and on_resource_remove_failed_event is raised.
  /// </summary>
  public void add_amount(PlayerResourceType type, int amount, PlayerResourceSource source) {
    PlayerResource resource;
    if (!m_resources.TryGetValue(type, out resource)) {
      Debug.LogWarning("PlayerResourceManager: no resource " + type);
      return;
    }

    if (resource.Amount + amount < 0) {
      if (on_resource_remove_failed_event != null) {
        on_resource_remove_failed_event(type, amount);
      }
      return;
    }

    // Only what resource capsules grant from the machine's bin (source Bin) is doubled while the resource multiplier boost is active.
    if (amount > 0 && source == PlayerResourceSource.Bin && BoostManager.can_be_multiplied(type) && BoostManager.Instance.get_boost(BoostType.ResourceMultiplier).IsActive) {
      amount *= 2;
    }

    resource.add_amount(amount, source);
  }

  /// <summary>
  /// Pays a price; one the player cannot cover is refused by add_amount. Returns whether it was paid.
  /// </summary>
  public bool spend(PlayerResourceChangeData price, PlayerResourceSource source) {
    bool affordable = has_amount(price);
    add_amount(price.ResourceType, -price.ChangeAmount, source);
    return affordable;
  }

  public void add_amount(PlayerResourceChangeData data, PlayerResourceSource source) {
    add_amount(data.ResourceType, data.ChangeAmount, source);
  }

  public void on_setup() {
    m_resources.Clear();
    foreach (PlayerResource resource in GetComponentsInChildren<PlayerResource>(true)) {
      m_resources[resource.ResourceType] = resource;
      resource.on_setup();
    }
  }

  public void load() {
    foreach (PlayerResource resource in m_resources.Values) {
      resource.load();
    }
  }

  public void save() {
    foreach (PlayerResource resource in m_resources.Values) {
      resource.save();
    }
  }
}
