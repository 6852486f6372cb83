/// <summary>
/// Exposes a float difficulty rating that implementers report.
/// </summary>
public interface IDifficultyRating {
  float DifficultyRating { get; }
}
