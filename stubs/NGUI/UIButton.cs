// Stand-in for NGUI: UIButton (its enabled state; clicks reach the game through the host's SendMessage)
using UnityEngine;

public class UIButton : MonoBehaviour {
  public bool isEnabled = true;
}
