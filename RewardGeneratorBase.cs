using System;
using UnityEngine;

[Serializable]
public abstract class RewardGeneratorBase : IUtilityObject {
  [SerializeField] private float m_utility = 1.0f;

  public float Utility {
    get { return m_utility; }
  }

  // difficulty scales the reward: 1 is the plain reward.
  public abstract RewardBase generate(float difficulty);
}
