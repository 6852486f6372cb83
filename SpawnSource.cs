/// <summary>
/// Causes of a spawn, from normal play to tutorial.
/// </summary>
public enum SpawnSource {
  Normal,
  ClawBonus,
  PrizeLineProc,
  MissionAction,
  MissionAssistance,
  Tutorial
}
