/// <summary>
/// How a world object was acquired: by a claw grab, the prize wheel, a mission or mystery reward,
/// one of the powers, or the magnet claw boost.
/// </summary>
public enum AcquisitionType {
  ClawGrab,
  PrizeWheel,
  MissionReward,
  PowerRandomAcquisition,
  PowerTornado,
  PowerExplosion,
  PowerLightning,
  BoostMagnetClaw,
  MysteryReward
}
