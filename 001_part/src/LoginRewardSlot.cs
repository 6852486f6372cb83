using System;

[Serializable]
public class LoginRewardSlot {
}
