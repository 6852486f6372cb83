/// <summary>
/// Fixed Unity layer indices for world objects and targeters.
/// </summary>
public static class LayerDefinitions {
  public static int WorldObject {
    get { return 8; }
  }

  public static int Targeter {
    get { return 9; }
  }
}
