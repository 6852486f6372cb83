using System;
using System.Collections.Generic;

public class EffectMagnet {
  private List<WorldObject> m_pulled_objects = new List<WorldObject>();

  public List<WorldObject> PulledObjects {
    get { return m_pulled_objects; }
  }

  public void start_effect() { // GAP
  }

  public void stop_effect() { // GAP
  }
}
