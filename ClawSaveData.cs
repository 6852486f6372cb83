/*
 * The saved state of one owned claw: its level and a list of attributes. Each upgrade raises the
 * level by one and spreads the points over the attributes by weighted random picks. The claw saves
 * and loads under a key prefix given by its owner, with each attribute nested under the prefix
 * plus "Attribute" and its index. For example, the third attribute of the first claw in the
 * inventory uses "ClawInventory::0::Attribute2::".
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClawSaveData {
  public static event Action<ClawSaveData, ClawAttribute[]> on_claw_upgraded_event;

  [SerializeField]
  private List<ClawAttribute> m_attributes = new List<ClawAttribute>();
  [SerializeField]
  private int m_level;

  public List<ClawAttribute> Attributes {
    get { return m_attributes; }
  }

  public int Level {
    get { return m_level; }
  }

  /// <summary>
  /// True while some attribute is below its limit.
  /// </summary>
  public bool CanUpgrade {
    get { return m_attributes.Exists(x => x.Weight > 0); }
  }

  /// <summary>
  /// Raises the level and hands out the points one at a time, each to an attribute picked by the
  /// points it still misses.
  /// </summary>
  public void upgrade(int points) {
    List<ClawAttribute> upgraded = new List<ClawAttribute>();
    for (int i = 0; i < points; i++) {
      // The weighted picker can return null, and the loop then stops early, so some points may go
      // unspent while the level still rises by one.
      ClawAttribute attribute = WeightedObjectHelper.get_random_object(m_attributes);
      if (attribute == null) {
        break;
      }
      attribute.Points++;
      // Each raised attribute is listed once, in the order it first gained a point, however many
      // points it received.
      if (!upgraded.Contains(attribute)) {
        upgraded.Add(attribute);
      }
    }

    m_level++;

    if (on_claw_upgraded_event != null) {
      on_claw_upgraded_event(this, upgraded.ToArray());
    }
  }

  public void save(string save_key_prefix) {
    SaveSystem.set_int(save_key_prefix + "Level", m_level);
    SaveSystem.set_int(save_key_prefix + "AttributeCount", m_attributes.Count);
    for (int i = 0; i < m_attributes.Count; i++) {
      m_attributes[i].save(save_key_prefix + "Attribute" + i + "::");
    }
  }

  public void load(string save_key_prefix) {
    m_level = SaveSystem.get_int(save_key_prefix + "Level", 0);
    m_attributes.Clear();
    // The count is read once before the loop, and each attribute is rebuilt from its own nested
    // key.
    for (int i = 0, count = SaveSystem.get_int(save_key_prefix + "AttributeCount", 0); i < count; i++) {
      ClawAttribute attribute = new ClawAttribute();
      attribute.load(save_key_prefix + "Attribute" + i + "::");
      m_attributes.Add(attribute);
    }
  }
}
