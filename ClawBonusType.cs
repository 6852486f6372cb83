/// <summary>
/// The bonus each claw attribute can trigger; Invalid is -1 and the rest count up from 0.
/// </summary>
public enum ClawBonusType {
  Invalid = -1,
  PlayerResourceRandom,
  BoostResourceMultiplier,
  BoostMagnetClaw,
  BoostFastRope,
  Random,
  PowerTornado,
  PowerSpawnUncommonLoot,
  PowerExplosion,
  PowerAcquisitionRandom,
  PowerLightning
}
