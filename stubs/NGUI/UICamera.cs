// Stand-in for NGUI: UICamera (the camera the UI is seen through)
using UnityEngine;

public class UICamera : MonoBehaviour {
  public static Camera mainCamera {
    get {
      UICamera ui = Object.FindObjectOfType<UICamera>();
      Camera camera = ui != null ? ui.GetComponent<Camera>() : null;
      return camera != null ? camera : Camera.main;
    }
  }
}
