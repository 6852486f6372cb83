/*
 * What LootBase.acquire reports: loot, acquisition type, grabs elapsed, screen position.
 */
using UnityEngine;

public struct LootEventData {
  public LootBase loot;
  public AcquisitionType acquisition_type;
  public int grabs_elapsed;
  public Vector2 screen_position;
}
