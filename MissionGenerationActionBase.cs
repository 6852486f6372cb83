using UnityEngine;

// An action component on a LinearMissionGenerator, run each time it generates a mission.
public abstract class MissionGenerationActionBase : MonoBehaviour {
  public abstract void activate();
}
