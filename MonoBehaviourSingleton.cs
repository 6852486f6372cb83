/*
 * Generic singleton base: Awake registers the instance, and Instance otherwise searches the scene
 * for a T on first access and keeps it.
 */
using UnityEngine;

public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour {
  private static T s_instance;

  public static T Instance {
    get {
      if (s_instance == null) {
        s_instance = Object.FindObjectOfType<T>();
      }
      return s_instance;
    }
    protected set {
      s_instance = value;
    }
  }

  protected virtual void Awake() {
    Instance = this as T;
  }
}
