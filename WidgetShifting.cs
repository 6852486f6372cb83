using UnityEngine;

// A widget's place in its list: lower indices come first.
public class WidgetShifting : MonoBehaviour {
  [SerializeField] private int m_index;

  public int Index {
    get { return m_index; }
  }
}
