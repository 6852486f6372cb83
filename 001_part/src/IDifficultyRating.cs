using System;

public interface IDifficultyRating {
  float DifficultyRating { get; }
}
