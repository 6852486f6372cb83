// Stand-in for the analytics backend: each tracked event is logged as a METRIC line, appended to METRICS_LOG_FILE and kept in Metrics.Tracked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Metrics {
  private static string s_log_file = ServiceSettings.get("METRICS_LOG_FILE", null);

  public static string LogFile {
    get { return s_log_file ?? Path.Combine(Application.persistentDataPath, "metrics.log"); }
    set { s_log_file = value; }
  }

  public static List<MetricEventData> Tracked { get; } = new List<MetricEventData>();
  public static string AdvertiserId { get; private set; }
  public static byte global_event_level { get; set; }

  public static void initialize(string advertiser_id, bool flag) {
    AdvertiserId = advertiser_id;
    Debug.Log("METRICS initialize " + advertiser_id + " " + flag);
  }

  public static void track_event(MetricEventData data) {
    if (data == null) {
      return;
    }
    Tracked.Add(data);
    string extra = data.AdditionalData == null ? string.Empty : string.Join(",", data.AdditionalData.Select(p => p.Key + "=" + p.Value));
    string line = string.Join(" ", "METRIC", part(data.EventName), part(data.PrimaryType), part(data.SecondaryType), part(data.TertiaryType),
      data.Value == int.MaxValue ? "-" : data.Value.ToString(), "{" + extra + "}");
    Debug.Log(line);
    append(line);
  }

  internal static void append(string line) {
    try {
      string path = LogFile;
      string dir = Path.GetDirectoryName(Path.GetFullPath(path));
      Directory.CreateDirectory(dir);
      File.AppendAllText(path, line + Environment.NewLine);
    } catch (Exception e) {
      Debug.LogWarning("METRICS cannot write " + LogFile + ": " + e.Message);
    }
  }

  private static string part(string value) {
    return string.IsNullOrEmpty(value) ? "-" : value;
  }
}
