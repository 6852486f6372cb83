using System;

public class RewardAnyPrize : RewardBase {
}
