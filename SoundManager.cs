using System;
using UnityEngine;

// There is no audio device: the manager keeps the music's state (which track, paused, ducked) and
// logs what would be heard.
public class SoundManager : MonoBehaviourSingleton<SoundManager> {
  private const string MUTE_MUSIC_SAVE_KEY = "SoundManager::MuteMusic";
  private const string MUTE_SFX_SAVE_KEY = "SoundManager::MuteSFX";

  private SoundType? m_music;
  private bool m_music_paused;
  private bool m_music_ducked;

  public bool MuteMusic { get; private set; }
  public bool MuteSFX { get; private set; }

  public void play_sound(SoundType type, float delay) {
    if (MuteSFX) {
      return;
    }
    call_after(delay, () => Debug.Log("SOUND " + type));
  }

  // The fades and ducking volumes have no device to act on: only the state is kept.
  public void play_music(SoundType type, bool fade, float delay) {
    call_after(delay, () => {
      bool changed = m_music != type || m_music_paused;
      m_music = type;
      m_music_paused = false;
      if (changed && !MuteMusic) {
        Debug.Log("MUSIC " + type + (m_music_ducked ? " ducked" : ""));
      }
    });
  }

  // The track is kept, so play_music of the same track resumes it.
  public void pause_music(bool fade, float delay) {
    call_after(delay, () => { m_music_paused = true; });
  }

  public void duck_music(float duration) {
    m_music_ducked = true;
  }

  public void lift_music(float duration) {
    m_music_ducked = false;
  }

  public void on_setup() {
    m_music = null;
    m_music_paused = false;
    m_music_ducked = false;
  }

  public void load() {
    MuteMusic = SaveSystem.get_bool(MUTE_MUSIC_SAVE_KEY, false);
    MuteSFX = SaveSystem.get_bool(MUTE_SFX_SAVE_KEY, false);
  }

  public void save() {
    SaveSystem.set_bool(MUTE_MUSIC_SAVE_KEY, MuteMusic);
    SaveSystem.set_bool(MUTE_SFX_SAVE_KEY, MuteSFX);
  }

  private void call_after(float delay, Action action) {
    if (delay > 0f) {
      GameHelper.wait_to_call(this, action, delay);
    }
    else {
      action();
    }
  }
}
