/*
 * Adds a fixed amount of one player resource, tagged with a source, when activated; type, amount
 * and source survive a save and load under keys built from the save key.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardResource : RewardBase {
  [SerializeField] private PlayerResourceType m_resource_type;
  [SerializeField] private int m_amount;
  [SerializeField] private PlayerResourceSource m_source = PlayerResourceSource.Invalid;

  /// <summary>
  /// Kept parameterless so the reward can be created empty and filled by load.
  /// </summary>
  public RewardResource() {
  }

  public RewardResource(PlayerResourceType resource_type, int amount, PlayerResourceSource source) {
    m_resource_type = resource_type;
    m_amount        = amount;
    m_source        = source;
  }

  public PlayerResourceType ResourceType {
    get { return m_resource_type; }
  }

  public int Amount {
    get { return m_amount; }
  }

  public override void activate() {
    MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_resource_type, m_amount, m_source);
  }

  public override void save(string save_key) {
    base.save(save_key);
    SaveSystem.set_int(save_key + "ResourceType", (int)m_resource_type);
    SaveSystem.set_int(save_key + "Amount", m_amount);
    // Enums are stored by numeric value, so changing their member order would change what a saved
    // reward loads as.
    SaveSystem.set_int(save_key + "Source", (int)m_source);
  }

  public override void load(string save_key) {
    // Missing keys load as the Invalid type and source with an amount of 0.
    m_resource_type = (PlayerResourceType)SaveSystem.get_int(save_key + "ResourceType", (int)PlayerResourceType.Invalid);
    m_amount        = SaveSystem.get_int(save_key + "Amount", 0);
    m_source        = (PlayerResourceSource)SaveSystem.get_int(save_key + "Source", (int)PlayerResourceSource.Invalid);
  }
}
