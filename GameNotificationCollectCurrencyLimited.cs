/*
 * Schedulable once the login date is set and limited currency is not yet collectable; its fire
 * time is now plus the remaining wait, recomputed on every read.
 */
using System;
using System.Collections;

public class GameNotificationCollectCurrencyLimited : GameNotificationBase
{
	public override NotificationType NotificationType { get { return global::NotificationType.CollectCurrencyLimited; } }
	public override bool Schedulable { get { return Main.IsLoginDateSet && !PlayerResourceCurrencyLimited.Instance.CanCollect; } }
	public override DateTime OriginalFireTime { get { return DateTime.Now.Add(PlayerResourceCurrencyLimited.Instance.TimeRemaining); } }
}
