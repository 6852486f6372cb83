// Stand-in for the local-notifications plug-in's notification base: each one registers itself with NotificationsManager.
using System;
using System.Collections;
using UnityEngine;

public abstract class Notification : MonoBehaviour {
  public abstract string Name { get; }
  public abstract DateTime FireTime { get; }
  public abstract string AlertActionText { get; }
  public abstract string AlertBodyText { get; }
  public abstract string AlertTitleText { get; }
  public abstract string TickerText { get; }
  public abstract Hashtable CustomData { get; }
  public abstract bool Schedulable { get; }

  public abstract void process_notification(Hashtable custom_data);

  protected virtual void Awake() {
    NotificationsManager.Instance.register(this);
  }
}
