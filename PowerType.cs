/// <summary>
/// The key that PowerManager.get_power matches against each power's serialized type.
/// </summary>
public enum PowerType {
  AcquisitionRandom,
  Tornado
}
