/*
 * Abstract notification component whose alert texts, ticker text and reward come from serialized
 * inspector fields, while subclasses supply the type, a computed OriginalFireTime and whether
 * scheduling is allowed. FireTime is a separate settable value, so it can differ from
 * OriginalFireTime.
 */
using System;
using System.Collections;
using UnityEngine;

public abstract class GameNotificationBase : MonoBehaviour
{
	[SerializeField] private string m_alert_action_text;
	[SerializeField] private string m_alert_body_text;
	[SerializeField] private string m_alert_title_text;
	[SerializeField] private string m_ticker_text;
	[SerializeField] private PlayerResourceChangeData m_reward;
	
	public abstract NotificationType NotificationType { get; }
	public DateTime FireTime { get; set; }
	public string AlertActionText { get { return m_alert_action_text; } }
	public string AlertBodyText { get { return m_alert_body_text; } }
	public string AlertTitleText { get { return m_alert_title_text; } }
	public string TickerText { get { return m_ticker_text; } }
	public PlayerResourceChangeData Reward { get { return m_reward; } }
	
	public abstract DateTime OriginalFireTime { get; }
	
	public abstract bool Schedulable { get; }
}
