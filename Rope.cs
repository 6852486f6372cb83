using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the claw at the rope's speed (faster while the fast-rope boost is active); the rope's own
/// position is where the claw waits above the acquisition bin.
/// </summary>
public class Rope : MonoBehaviourSingleton<Rope> {
  [SerializeField]
  private float m_speed;
  [SerializeField]
  private float m_fast_rope_speed_multiplier;
  [SerializeField]
  private float m_drop_distance;

  public RopeState State { get; set; }

  public float DropDistance {
    get { return m_drop_distance; }
  }

  public void on_world_setup() {
    State = RopeState.WaitingAtBin;
  }

  public IEnumerator move(Transform target, Vector3 end_position, RopeState state) {
    State = state;
    Vector3 start_position = target.position;
    float duration = Vector3.Distance(start_position, end_position) / m_speed;

    float time = 0.0f;
    while (time < duration) {
      yield return null;
      if (!Main.IsWorldPaused) {
        Boost fast_rope = BoostManager.Instance.get_boost(BoostType.FastRope);
        time += Time.deltaTime * ((fast_rope != null && fast_rope.IsActive) ? m_fast_rope_speed_multiplier : 1.0f);
        target.position = Vector3.Lerp(start_position, end_position, time / duration);
      }
    }
  }
}
