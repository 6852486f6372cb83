using System;

public class Claw {
  public EffectMagnet EffectMagnet { get; private set; }
  public ClawGripDetector GripDetector { get; private set; }
}
