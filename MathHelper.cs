/*
 * Shared zero vectors plus helpers that floor a date to a time of day and round to a multiple.
 */
using System;
using UnityEngine;

public static class MathHelper {
  public static readonly Vector2 VECTOR2_ZERO = new Vector2(0f, 0f);
  public static readonly Vector3 VECTOR3_ZERO = new Vector3(0f, 0f, 0f);

  // The latest moment at hour:minute:second that is not after date.
  public static DateTime floor_to_time(DateTime date, int hour, int minute, int second) {
    DateTime floored = new DateTime(date.Year, date.Month, date.Day, hour, minute, second, date.Kind);
    // Example: 01:00 with hour 3 gives 03:00 on the previous day.
    return floored > date ? floored.AddDays(-1) : floored;
  }

  public static int round_to_multiple(float value, int multiple) {
    if (multiple <= 0) {
      return (int)Math.Round(value);
    }
    // Example: 17 with multiple 5 rounds 3.4 to 3, giving 15; Math.Round sends exact halves to the
    // even neighbour.
    return (int)Math.Round(value / multiple) * multiple;
  }
}
