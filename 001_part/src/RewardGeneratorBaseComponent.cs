using System;
using UnityEngine;

public class RewardGeneratorBaseComponent : MonoBehaviour {
  public RewardGeneratorBase Generator { get; protected set; }
}
