/// <summary>
/// Implementers apply their mission source type through one parameterless call.
/// </summary>
public interface IMissionSource {
  void apply_mission_source_type();
}
