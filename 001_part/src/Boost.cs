using System;
using UnityEngine;

public class Boost : MonoBehaviour, IUtilityObject {
  public static event Action<Boost, BoostActivationType, float> on_boost_activated_event;

  [SerializeField]
  private BoostType m_boost_type;
  [SerializeField]
  private int m_activation_duration_iap;
  [SerializeField]
  private float m_utility;

  public BoostType BoostType {
    get { return m_boost_type; }
  }

  public bool IsActive {
    get { return TimeRemaining > 0.0f; }
  }

  public float TimeRemaining { get; private set; }

  public int ActivationDurationIAP {
    get { return m_activation_duration_iap; }
  }

  public float Utility {
    get { return m_utility; }
  }

  public virtual void activate(BoostActivationType type, float? time = null) { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }

  protected virtual void Awake() { // GAP
  }
}
