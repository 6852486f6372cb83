/// <summary>
/// Kinds of objective a generator produces; loot acquisition is the only one.
/// </summary>
public enum ObjectiveType {
  AcquireLoot
}
