/*
 * Base component exposing a generator object that subclasses hold and serialize.
 */
using UnityEngine;

public abstract class ObjectiveGeneratorBaseComponent : MonoBehaviour {
  public abstract ObjectiveGeneratorBase Generator { get; }
}
