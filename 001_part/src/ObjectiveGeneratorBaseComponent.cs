using System;
using UnityEngine;

public class ObjectiveGeneratorBaseComponent : MonoBehaviour {
  public ObjectiveGeneratorBase Generator { get; protected set; }
}
