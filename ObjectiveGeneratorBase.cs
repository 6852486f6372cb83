/*
 * Serializable base for objective generators, holding a utility for random picks, an id and a
 * cooldown. The cooldown counter lives in the save system, not in memory, and IsGeneratorActive
 * reads it.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class ObjectiveGeneratorBase : IUtilityObject {
  [SerializeField] private string m_unique_id;
  /// <summary>
  /// Defaults to 1 when not set in the inspector.
  /// </summary>
  [SerializeField] private float m_utility = 1.0f;
  [SerializeField] private int m_cooldown;

  public float Utility {
    get { return m_utility; }
  }

  // Open once the cooldown counter has run down; the counter is saved under the generator's id.
  public virtual bool IsGeneratorActive {
    get { return CooldownCounter <= 0; }
  }

  public string UniqueID {
    get { return m_unique_id; }
  }

  public ObjectiveType ObjectiveType { get; protected set; }

  public int Cooldown {
    get { return m_cooldown; }
  }

  public int CooldownCounter {
    // Every get and set goes straight to SaveSystem under a key built from the id; an unset
    // counter reads 0, so a new generator starts active, and generators sharing an id share one
    // counter.
    get { return SaveSystem.get_int("ObjectiveGenerator[" + UniqueID + "]::CooldownCounter", 0); }
    set { SaveSystem.set_int("ObjectiveGenerator[" + UniqueID + "]::CooldownCounter", value); }
  }

  public DateTime LastCompleteDate { private get; set; }

  public abstract ObjectiveBase generate();
}
