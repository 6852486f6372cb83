using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The claw in the machine: its grip detector and magnet, its timings, and the objects it carries.
/// </summary>
public class Claw : MonoBehaviour {
  [SerializeField]
  private float m_open_duration;
  [SerializeField]
  private float m_close_duration;
  [SerializeField]
  private TemporaryDragEffect.Options m_let_go_drag;

  private Dictionary<WorldObject, Transform> m_carried_parents = new Dictionary<WorldObject, Transform>();

  public EffectMagnet EffectMagnet { get; private set; }
  public ClawGripDetector GripDetector { get; private set; }
  public ClawState State { get; set; }
  public List<WorldObject> GrippedObjects { get; private set; }

  public float OpenDuration {
    get { return m_open_duration; }
  }

  public float CloseDuration {
    get { return m_close_duration; }
  }

  /// <summary>
  /// The object moves with the claw (no physics) until let go; then it is slowed for a while.
  /// </summary>
  public void carry(WorldObject world_object) {
    if (m_carried_parents.ContainsKey(world_object)) {
      return;
    }
    m_carried_parents[world_object] = world_object.Parent;
    world_object.IsKinematic = true;
    world_object.Parent = transform;
  }

  public void let_go(WorldObject world_object) {
    Transform parent;
    if (!m_carried_parents.Remove(world_object, out parent) || world_object == null) {
      return;
    }
    world_object.Parent = parent;
    world_object.IsKinematic = false;
    world_object.gameObject.AddComponent<TemporaryDragEffect>().play(m_let_go_drag);
  }

  private void on_object_exited_listener(WorldObject world_object) {
    ClawLogic.on_object_lost(this, world_object);
  }

  private void Awake() {
    GrippedObjects = new List<WorldObject>();
    EffectMagnet = GetComponent<EffectMagnet>();
    GripDetector = GetComponentInChildren<ClawGripDetector>();
    GripDetector.on_object_exited_event += on_object_exited_listener;
  }
}
