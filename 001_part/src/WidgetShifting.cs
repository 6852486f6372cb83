using UnityEngine;

public class WidgetShifting : MonoBehaviour {
  public int Index { get; private set; }
}
