/// <summary>
/// Exposes an integer sort weight and an object name.
/// </summary>
public interface ISortable {
  int SortWeight { get; }
  string ObjectName { get; }
}
