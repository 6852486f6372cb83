using System.Collections.Generic;

public class PowerManager : MonoBehaviourSingleton<PowerManager> {
  private List<PowerBase> m_powers = new List<PowerBase>();

  public PowerBase get_power(PowerType type) {
    return m_powers.Find(x => x.PowerType == type);
  }

  public void on_setup() {
    m_powers.AddRange(GetComponentsInChildren<PowerBase>());
  }

  /// <summary>
  /// A power runs only within a session: the objects it had taken are saved as the machine's objects.
  /// </summary>
  public void load() {
  }

  public void save() {
  }
}
