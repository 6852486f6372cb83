public class LootCapsuleBoost : LootCapsule {
}
