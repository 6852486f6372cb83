using System;
using System.Collections.Generic;

public class PowerAcquisitionRandom : PowerBase {
  private List<WorldObject> m_targets = new List<WorldObject>();

  public List<WorldObject> Targets {
    get { return m_targets; }
  }
}
