using System;
using System.Collections.Generic;

public class PowerTornado : PowerBase {
  private List<WorldObject> m_pulled_objects = new List<WorldObject>();

  public List<WorldObject> PulledObjects {
    get { return m_pulled_objects; }
  }
}
