// Stand-in for the network time service: answers with this machine's clock (UTC) plus NetworkTime.Offset.
using System;
using UnityEngine;

public static class NetworkTime {
  public static event Action<DateTime> on_date_query_success_event;

  public static TimeSpan Offset { get; set; }

  public static DateTime ProjectedDate {
    get { return DateTime.UtcNow + Offset; }
  }

  public static void query_date() {
    DateTime date = ProjectedDate;
    Debug.Log("NetworkTime: date " + date.ToString("o"));
    on_date_query_success_event?.Invoke(date);
  }
}
