/// <summary>
/// Sound effects and music tracks the sound manager can play.
/// </summary>
public enum SoundType {
  MagnetPull,
  JackpotWin,
  MusicNewnessSticker
}
