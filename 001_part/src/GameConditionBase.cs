using System;
using UnityEngine;

public class GameConditionBase : MonoBehaviour {
  public virtual bool evaluate() { // GAP
    return false;
  }
}
