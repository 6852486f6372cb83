/*
 * Fires a day after the last check-in, in local time; schedulable only with the login date set, no
 * first login reward pending, and that time later than the last confirmed date.
 */
using System;
using System.Collections;

public class GameNotificationCollectLoginReward : GameNotificationBase
{
	public override NotificationType NotificationType { get { return global::NotificationType.CollectLoginReward; } }
	public override bool Schedulable { get { return Main.IsLoginDateSet && !MonoBehaviourSingleton<LoginRewardManager>.Instance.IsWaitingForFirstLoginReward && OriginalFireTime > Main.LastConfirmedDate; } }
	public override DateTime OriginalFireTime { get { return MonoBehaviourSingleton<LoginRewardManager>.Instance.LastCheckInDate.AddDays(1).ToLocalTime(); } }
}
