using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A power takes idle objects of the machine, as many per level as its data says, and after its
/// duration acquires them with its acquisition type.
/// </summary>
public class PowerBase : MonoBehaviour {
  [SerializeField]
  private PowerType m_power_type;
  [SerializeField]
  private AcquisitionType m_acquisition_type;
  [SerializeField]
  private int m_objects_per_level;
  [SerializeField]
  private float m_duration;

  protected List<WorldObject> m_objects = new List<WorldObject>();

  public PowerType PowerType {
    get { return m_power_type; }
  }

  public void activate(int level) {
    List<WorldObject> idle_objects = GameHelper.get_idle_world_objects(true);
    List<WorldObject> taken = new List<WorldObject>();
    for (int i = m_objects_per_level * level; i > 0 && idle_objects.Count > 0; i--) {
      WorldObject world_object = idle_objects[UnityEngine.Random.Range(0, idle_objects.Count)];
      idle_objects.Remove(world_object);
      world_object.AcquisitionType = m_acquisition_type;
      taken.Add(world_object);
    }

    m_objects.AddRange(taken);
    StartCoroutine(acquire_coroutine(taken));
  }

  private IEnumerator acquire_coroutine(List<WorldObject> taken) {
    yield return new WaitForSeconds(m_duration);

    foreach (WorldObject world_object in taken) {
      m_objects.Remove(world_object);
      if (world_object != null) {
        WorldObjectFactory.Instance.acquire(world_object);
      }
    }
  }
}
