/// <summary>
/// A float utility, by which UtilityHelper picks among such objects.
/// </summary>
public interface IUtilityObject {
  float Utility { get; }
}
