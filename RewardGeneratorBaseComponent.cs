/*
 * Scene component that exposes a reward generator through its abstract property.
 */
using UnityEngine;

public abstract class RewardGeneratorBaseComponent : MonoBehaviour {
  public abstract RewardGeneratorBase Generator { get; }
}
