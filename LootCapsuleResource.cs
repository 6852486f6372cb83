/*
 * On acquisition adds its serialized resource change to the player, recorded with the Bin source.
 */
using UnityEngine;

public class LootCapsuleResource : LootCapsule {
  [SerializeField]
  private PlayerResourceChangeData m_resource;

  protected override void grant() {
    MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(m_resource, PlayerResourceSource.Bin);
  }
}
