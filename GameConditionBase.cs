using UnityEngine;

// A condition component on a LinearMissionGenerator: the generator stays inactive while it fails.
public abstract class GameConditionBase : MonoBehaviour {
  public abstract bool evaluate();
}
