using System;
using System.Linq;
using UnityEngine;

public static class SortingHelper {
  // Every T under root, inactive ones too, ordered by object name.
  public static T[] get_sorted_component_list<T>(Component root) where T : Component {
    return root.GetComponentsInChildren<T>(true).OrderBy(x => x.name, StringComparer.Ordinal).ToArray();
  }
}
