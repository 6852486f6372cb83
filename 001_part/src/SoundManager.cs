using System;
using UnityEngine;

public class SoundManager : MonoBehaviourSingleton<SoundManager> {
  public bool MuteMusic { get; private set; }
  public bool MuteSFX { get; private set; }

  public void play_sound(SoundType type, float delay) { // GAP
  }

  public void play_music(SoundType type, bool flag, float delay) { // GAP
  }

  public void pause_music(bool flag, float delay) { // GAP
  }

  public void duck_music(float duration) { // GAP
  }

  public void lift_music(float duration) { // GAP
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
