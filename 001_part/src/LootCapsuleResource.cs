public class LootCapsuleResource : LootCapsule {
}
