/*
 * Base for UI components; its web-redirect hook returns false unless a subclass overrides it.
 */
using UnityEngine;

public class UIBase : MonoBehaviour {
  public virtual bool on_web_redirect_complete(int points) {
    return false;
  }
}
