/*
 * Builds resource rewards whose amount scales with difficulty.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardResourceGenerator : RewardGeneratorBase {
  [SerializeField] private PlayerResourceType m_resource_type;
  [SerializeField] private int m_amount;

  public PlayerResourceSource Source { get; set; } = PlayerResourceSource.Invalid;

  public override RewardBase generate(float difficulty) {
    // For example, amount 3 at difficulty 1.5 gives 4.5, which rounds to even, so 4.
    return new RewardResource(m_resource_type, Mathf.RoundToInt(m_amount * difficulty), Source);
  }
}
