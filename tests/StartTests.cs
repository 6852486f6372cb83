using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
  [Fact]
  public void scene_loads_and_main_starts_on_the_first_frame()
  {
    string log = GameRun.start();
    Assert.NotNull(MonoBehaviourSingleton<Main>.Instance);
    Assert.Contains("--- Game Initialized ---", log);
    Assert.DoesNotContain("Exception", log);
  }
}
