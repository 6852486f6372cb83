using System;

public abstract class ObjectiveGeneratorBase : IUtilityObject {
  public float Utility { get; protected set; }

  public virtual bool IsGeneratorActive { // GAP
    get { return false; }
  }

  public string UniqueID { get; protected set; }
  public ObjectiveType ObjectiveType { get; protected set; }
  public int Cooldown { get; protected set; }
  public int CooldownCounter { get; set; }
  public DateTime LastCompleteDate { private get; set; }

  public virtual ObjectiveBase generate() { // GAP
    return null;
  }
}
