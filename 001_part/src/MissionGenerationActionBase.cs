using System;
using UnityEngine;

public class MissionGenerationActionBase : MonoBehaviour {
  public virtual void activate() { // GAP
  }
}
