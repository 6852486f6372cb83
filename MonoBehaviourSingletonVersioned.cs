/*
 * Singleton base for saved systems: save writes SystemVersion under SystemSaveKey; load does
 * nothing here.
 */
using UnityEngine;

public abstract class MonoBehaviourSingletonVersioned<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour {
  public abstract int SystemVersion { get; }

  protected abstract string SystemSaveKey { get; }

  public virtual void load() {
  }

  public virtual void save() {
    SaveSystem.set_int(SystemSaveKey, SystemVersion);
  }
}
