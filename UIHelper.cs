/*
 * Plays, times and checks groups of tweens and particle systems; a null array plays nothing, times
 * as zero and counts as not playing.
 */
using UnityEngine;

public static class UIHelper {
  public static void play_tweens(UITweener[] tweens, bool forward) {
    if (tweens == null) {
      return;
    }
    foreach (UITweener tween in tweens) {
      tween.Play(forward);
    }
  }

  // Seconds until the last of the tweens has finished.
  public static float get_tween_duration(UITweener[] tweens) {
    float duration = 0f;
    if (tweens == null) {
      return duration;
    }
    foreach (UITweener tween in tweens) {
      // Each tween ends at its delay plus its duration, so tweens of 0.2+0.5 and 1.0+0 give 1.0
      // seconds.
      duration = Mathf.Max(duration, tween.delay + tween.duration);
    }
    return duration;
  }

  /// <summary>
  /// An enabled tween component is counted as still playing.
  /// </summary>
  public static bool is_any_tween_playing(UITweener[] tweens) {
    if (tweens == null) {
      return false;
    }
    foreach (UITweener tween in tweens) {
      if (tween.enabled) {
        return true;
      }
    }
    return false;
  }

  public static void play_particles(ParticleSystem[] particle_systems) {
    if (particle_systems == null) {
      return;
    }
    foreach (ParticleSystem particle_system in particle_systems) {
      particle_system.Play();
    }
  }
}
