using System;
using UnityEngine;

public class WorldObjectSaveData {
  public WorldObjectSaveData(WorldObject world_object) { // GAP
    Position = world_object.Position;
    Velocity = world_object.Velocity;
    GrabsElapsed = world_object.GrabsElapsed;
  }

  public Vector3 Position { get; private set; }
  public Vector3 Rotation { get; private set; }
  public Vector3 Velocity { get; private set; }
  public int GrabsElapsed { get; private set; }
}
