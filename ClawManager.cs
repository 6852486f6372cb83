/*
 * Keeps the scene's claw as the static Current, resets it to idle at the rope's position when the
 * world is set up, and stores whether the first claw has been given in the save system. After each
 * grip attempt, it gives every attribute of the equipped claw a chance to fire its bonus.
 */
using System;
using UnityEngine;

public class ClawManager : MonoBehaviourSingleton<ClawManager> {
  private const string HAS_GOTTEN_FIRST_CLAW_SAVE_KEY = "ClawManager::HasGottenFirstClaw";

  [SerializeField]
  private Claw m_claw;

  public static Claw Current { get; private set; }

  public bool HasGottenFirstClaw {
    get { return SaveSystem.get_bool(HAS_GOTTEN_FIRST_CLAW_SAVE_KEY, false); }
    set { SaveSystem.set_bool(HAS_GOTTEN_FIRST_CLAW_SAVE_KEY, value); }
  }

  public void on_world_setup() {
    Current = m_claw;
    Current.State = ClawState.Idle;
    // The claw starts each world at the rope's position, which is the spot the grab sequence
    // returns to.
    Current.transform.position = Rope.Instance.transform.position;
  }

  /// <summary>
  /// Each attribute of the equipped claw may proc its bonus, with a chance that grows with the
  /// attribute's level.
  /// </summary>
  public void proc_claw_bonuses() {
    ClawSaveData claw = ClawInventory.Instance.EquippedClaw;
    if (claw == null) {
      return;
    }

    // The bonus components are children of this manager, and the first one whose type matches an
    // attribute is used.
    ClawBonusBase[] bonuses = GetComponentsInChildren<ClawBonusBase>();
    foreach (ClawAttribute attribute in claw.Attributes) {
      ClawBonusBase bonus = Array.Find(bonuses, x => x.ClawBonusType == attribute.ClawBonusType);
      if (bonus != null) {
        // Integer division turns points into a level: with 7 points and 3 per level, the level is
        // 2. Max guards against a setting of 0 per level, which would otherwise divide by zero.
        bonus.try_proc(attribute.Points / Mathf.Max(ClawHelper.Instance.AttributePointsPerLevel, 1));
      }
    }
  }
}
