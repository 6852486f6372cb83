using UnityEngine;

public abstract class MonoBehaviourSingletonVersioned<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour {
  private int m_saved_version;

  public abstract int SystemVersion { get; }

  protected abstract string SystemSaveKey { get; }

  public virtual void load() {
    m_saved_version = SaveSystem.get_int(SystemSaveKey, 0);
  }

  public virtual void save() {
    SaveSystem.set_int(SystemSaveKey, SystemVersion);
  }
}
