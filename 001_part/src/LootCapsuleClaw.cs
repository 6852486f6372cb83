public class LootCapsuleClaw : LootCapsule {
  protected virtual ClawSaveData ClawSaveData { // GAP
    get { return null; }
  }
}
