using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MaterialPropertyFloatInterpolationData {
  public IEnumerator interpolate_coroutine(Material material) { // GAP
    yield break;
  }
}
