/*
 * A timed boost whose remaining seconds add up over its activations and then count down each frame
 * while the world is not paused; the boost is active while any time remains. Each activation
 * raises a static event that carries the time it added. The remaining time is saved under a key
 * that ends in the boost type's number, so each type keeps its own entry.
 */
using System;
using System.Collections;
using UnityEngine;

public class Boost : MonoBehaviour, IUtilityObject {
  private const string TIME_REMAINING_SAVE_KEY = "Boost::TimeRemaining";

  public static event Action<Boost, BoostActivationType, float> on_boost_activated_event;

  [SerializeField]
  private BoostType m_boost_type;
  [SerializeField]
  private int m_activation_duration_iap;
  [SerializeField]
  private float m_utility;

  public BoostType BoostType {
    get { return m_boost_type; }
  }

  public bool IsActive {
    get { return TimeRemaining > 0.0f; }
  }

  public float TimeRemaining { get; private set; }

  public int ActivationDurationIAP {
    get { return m_activation_duration_iap; }
  }

  public float Utility {
    get { return m_utility; }
  }

  /// <summary>
  /// Adds time (the shop duration when none is given) to what is left.
  /// </summary>
  public virtual void activate(BoostActivationType type, float? time = null) {
    // Calling with no time adds the shop duration, so each shop activation stacks on top of
    // whatever time is left.
    float time_added = time ?? m_activation_duration_iap;
    TimeRemaining += time_added;

    if (on_boost_activated_event != null) {
      on_boost_activated_event(this, type, time_added);
    }
  }

  public void load() {
    // The key joins the prefix and the type's number: MagnetClaw is 1, so its key is
    // "Boost::TimeRemaining1".
    TimeRemaining = SaveSystem.get_float(TIME_REMAINING_SAVE_KEY + (int)m_boost_type, 0.0f);
  }

  public void save() {
    SaveSystem.set_float(TIME_REMAINING_SAVE_KEY + (int)m_boost_type, TimeRemaining);
  }

  protected virtual void Awake() {
    StartCoroutine(countdown_coroutine());
  }

  // Counts down on the game clock, but not while the world is paused.
  private IEnumerator countdown_coroutine() {
    while (true) {
      // The coroutine yields first, so the countdown starts on the frame after Awake.
      yield return null;

      if (IsActive && !Main.IsWorldPaused) {
        // Max keeps the time from going below 0; for example, 0.01 left with a 0.02 frame gives 0,
        // which ends IsActive.
        TimeRemaining = Mathf.Max(0.0f, TimeRemaining - Time.deltaTime);
      }
    }
  }
}
