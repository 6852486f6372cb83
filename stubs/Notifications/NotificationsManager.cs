// Stand-in for the local-notifications plug-in: schedules the registered notifications on pause, cancels them on resume and delivers those whose time has passed.
// The device's clock is this machine's clock plus the game time the host ran while the app was in the background.
using System;
using System.Collections.Generic;
using UnityEngine;

public class NotificationsManager : MonoBehaviour {
  private static NotificationsManager s_instance;

  private readonly List<Notification> m_registered = new List<Notification>();
  private bool m_enabled = true;
  private float m_paused_at;

  public static NotificationsManager Instance {
    get {
      if (s_instance == null) {
        GameObject go = new GameObject("NotificationsManager");
        DontDestroyOnLoad(go);
        s_instance = go.AddComponent<NotificationsManager>();
      }
      return s_instance;
    }
  }

  public List<(Notification notification, DateTime fire_time)> Scheduled { get; } = new List<(Notification, DateTime)>();

  public bool NotificationsEnabled {
    get { return m_enabled; }
    set {
      m_enabled = value;
      Debug.Log("NOTIFICATION enabled " + value);
      if (!value) {
        Scheduled.Clear();
      }
    }
  }

  public void register(Notification notification) {
    if (notification != null && !m_registered.Contains(notification)) {
      m_registered.Add(notification);
    }
  }

  public void OnApplicationPause(bool paused) {
    if (paused) {
      m_paused_at = Time.time;
      schedule_all();
    } else {
      deliver_due();
    }
  }

  private void schedule_all() {
    Scheduled.Clear();
    if (!m_enabled) {
      return;
    }
    m_registered.RemoveAll(n => n == null);
    foreach (Notification notification in m_registered) {
      if (!notification.Schedulable) {
        continue;
      }
      DateTime fire_time = notification.FireTime;
      Debug.Log("NOTIFICATION scheduled " + notification.Name + " " + fire_time.ToString("o") + " " + notification.AlertTitleText + "|" + notification.AlertBodyText);
      Scheduled.Add((notification, fire_time));
    }
  }

  private void deliver_due() {
    List<Notification> due = new List<Notification>();
    DateTime now = DateTime.UtcNow.AddSeconds(Time.time - m_paused_at);
    foreach ((Notification notification, DateTime fire_time) in Scheduled) {
      if (notification != null && fire_time.ToUniversalTime() <= now) {
        due.Add(notification);
      }
    }
    if (Scheduled.Count > 0) {
      Debug.Log("NOTIFICATION cancelled " + Scheduled.Count);
    }
    Scheduled.Clear();
    if (!m_enabled) {
      return;
    }
    foreach (Notification notification in due) {
      Debug.Log("NOTIFICATION delivered " + notification.Name);
      notification.process_notification(notification.CustomData);
    }
  }
}
