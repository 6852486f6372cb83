/*
 * Base for grabbable loot: acquire runs the subclass's grant, then raises the static acquired
 * event with the loot, how it was acquired, the grabs elapsed and a screen position.
 */
using System;
using UnityEngine;

public class LootBase : MonoBehaviour {
  public static event Action<LootEventData> on_loot_acquired_event;

  [SerializeField]
  private string m_unique_id;

  public string UniqueID {
    get { return m_unique_id; }
  }

  /// <summary>
  /// Grants what the loot gives, then reports the acquisition.
  /// </summary>
  public void acquire(AcquisitionType acquisition_type, int grabs_elapsed = 0, Vector2 screen_position = default(Vector2)) {
    grant();

    if (on_loot_acquired_event != null) {
      on_loot_acquired_event(new LootEventData {
        loot = this,
        acquisition_type = acquisition_type,
        grabs_elapsed = grabs_elapsed,
        screen_position = screen_position
      });
    }
  }

  /// <summary>
  /// Grants nothing here; subclasses override it with their effect.
  /// </summary>
  protected virtual void grant() {
  }
}
