/// <summary>
/// An integer weight, as carried by MagnetEffectDropData.
/// </summary>
public interface IWeightedObject {
  int Weight { get; }
}
