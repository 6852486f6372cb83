using System.Collections.Generic;
using UnityEngine;

public class LootCapsuleClaw : LootCapsule {
  [SerializeField]
  private List<ClawBonusType> m_bonus_types = new List<ClawBonusType>();
  [SerializeField]
  private int m_max_level = 1;

  /// <summary>
  /// A new claw with one attribute of a random bonus type, up to the capsule's max level.
  /// </summary>
  protected virtual ClawSaveData ClawSaveData {
    get {
      ClawSaveData claw = new ClawSaveData();
      ClawAttribute attribute = new ClawAttribute(GameHelper.get_random_entry(m_bonus_types));

      attribute.PointLimit = m_max_level * MonoBehaviourSingleton<ClawHelper>.Instance.AttributePointsPerLevel;
      claw.Attributes.Add(attribute);

      return claw;
    }
  }

  protected override void grant() {
    MonoBehaviourSingleton<ClawInventory>.Instance.add_claw(ClawSaveData);
  }
}
