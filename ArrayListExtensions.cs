using System.Collections;
using System.Collections.Generic;

public static class ArrayListExtensions {
  // Entries that are not a T are left out.
  public static List<T> ToList<T>(this ArrayList list) {
    List<T> result = new List<T>();
    foreach (object entry in list) {
      if (entry is T) {
        result.Add((T)entry);
      }
    }
    return result;
  }
}
