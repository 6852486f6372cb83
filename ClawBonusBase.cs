/*
 * Rolls, on each grab, whether one claw attribute's bonus fires: the chance is the per-level
 * chance times the attribute's level. When it fires, it starts the matching boost through the
 * boost manager, or a power at that level through the power manager. ClawManager calls try_proc
 * once for each attribute of the equipped claw. Subclasses override activate to do something else,
 * and they read Level, which is set just before activate runs. The static event is raised after
 * the effect has run.
 */
using System;
using UnityEngine;

/// <summary>
/// The bonus of one claw attribute type: on each grab it procs with a chance that grows with the
/// attribute's level, and activates a boost or a power.
/// </summary>
public class ClawBonusBase : MonoBehaviour {
  public static event Action<ClawBonusBase> on_claw_proc_event;

  /// <summary>
  /// All values of PowerType, so the Random case picks among them with equal odds.
  /// </summary>
  private static readonly PowerType[] RANDOM_POWERS = (PowerType[])Enum.GetValues(typeof(PowerType));

  [SerializeField]
  private ClawBonusType m_claw_bonus_type;
  [SerializeField]
  private float m_proc_chance_per_level;

  public ClawBonusType ClawBonusType {
    get { return m_claw_bonus_type; }
  }

  public int Level { get; protected set; }

  public void try_proc(int level) {
    // With 0.05 per level at level 4, the chance is 0.2, so the bonus fires only when Random.value
    // is below 0.2; a level of 0 or less never fires.
    if (level <= 0 || UnityEngine.Random.value >= m_proc_chance_per_level * level) {
      return;
    }

    // Level is set before activate so that the effect, and any override, uses the level of this
    // proc.
    Level = level;
    activate();

    if (on_claw_proc_event != null) {
      on_claw_proc_event(this);
    }
  }

  protected virtual void activate() {
    // Any type without a case here does nothing unless a subclass overrides activate.
    switch (m_claw_bonus_type) {
      case ClawBonusType.BoostResourceMultiplier:
        BoostManager.Instance.try_activate_boost(BoostType.ResourceMultiplier, BoostActivationType.ClawBonus);
        break;
      case ClawBonusType.BoostMagnetClaw:
        BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.ClawBonus);
        break;
      case ClawBonusType.BoostFastRope:
        BoostManager.Instance.try_activate_boost(BoostType.FastRope, BoostActivationType.ClawBonus);
        break;
      case ClawBonusType.PowerTornado:
        PowerManager.Instance.get_power(PowerType.Tornado).activate(Level);
        break;
      case ClawBonusType.PowerAcquisitionRandom:
        PowerManager.Instance.get_power(PowerType.AcquisitionRandom).activate(Level);
        break;
      case ClawBonusType.Random:
        PowerManager.Instance.get_power(RANDOM_POWERS[UnityEngine.Random.Range(0, RANDOM_POWERS.Length)]).activate(Level);
        break;
    }
  }
}
