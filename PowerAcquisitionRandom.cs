/*
 * Exposes the objects this power has taken but not yet acquired.
 */
using System.Collections.Generic;

public class PowerAcquisitionRandom : PowerBase {
  public List<WorldObject> Targets {
    get { return m_objects; }
  }
}
