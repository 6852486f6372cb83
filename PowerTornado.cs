/*
 * Exposes the base list of taken, not-yet-acquired objects as pulled objects.
 */
using System.Collections.Generic;

public class PowerTornado : PowerBase {
  public List<WorldObject> PulledObjects {
    get { return m_objects; }
  }
}
