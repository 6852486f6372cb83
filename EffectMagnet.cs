using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The magnet claw's effect: it pulls the idle objects nearest the claw, as many as the magnet boost
/// grabs, and they travel with the claw until the effect stops or they are released into the bin.
/// </summary>
public class EffectMagnet : MonoBehaviour {
  private List<WorldObject> m_pulled_objects = new List<WorldObject>();
  private Claw m_claw;

  public List<WorldObject> PulledObjects {
    get { return m_pulled_objects; }
  }

  public void start_effect() {
    BoostMagnetClaw boost = BoostManager.Instance.get_boost(BoostType.MagnetClaw) as BoostMagnetClaw;
    List<WorldObject> idle_objects = GameHelper.get_idle_world_objects(true);
    idle_objects.Sort((a, b) => Vector3.Distance(a.Position, transform.position).CompareTo(Vector3.Distance(b.Position, transform.position)));

    for (int i = 0; i < idle_objects.Count && m_pulled_objects.Count < boost.ObjectsGrabbed; i++) {
      idle_objects[i].AcquisitionType = AcquisitionType.BoostMagnetClaw;
      m_claw.carry(idle_objects[i]);
      m_pulled_objects.Add(idle_objects[i]);
    }
  }

  public void stop_effect() {
    foreach (WorldObject world_object in m_pulled_objects) {
      m_claw.let_go(world_object);
    }
    m_pulled_objects.Clear();
  }

  private void on_world_object_collected_listener(WorldObject world_object) {
    m_pulled_objects.Remove(world_object);
  }

  private void Awake() {
    m_claw = GetComponent<Claw>();

    WorldObjectFactory.on_world_object_collected_event += on_world_object_collected_listener;
  }
}
