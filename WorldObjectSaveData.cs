/*
 * Snapshots a world object's position, world Euler rotation, velocity and grab count, and writes
 * or reads them as flat save entries under a key prefix. Each vector becomes three float entries,
 * so the prefix "P::" gives "P::PositionX", "P::PositionY" and "P::PositionZ". Reading passes a
 * fallback of zero for every field.
 */
using UnityEngine;

public class WorldObjectSaveData {
  public WorldObjectSaveData(WorldObject world_object) {
    Position = world_object.Position;
    // Rotation is taken from the transform's eulerAngles, so it is the world rotation, not the
    // local one.
    Rotation = world_object.transform.eulerAngles;
    Velocity = world_object.Velocity;
    GrabsElapsed = world_object.GrabsElapsed;
  }

  public WorldObjectSaveData(string save_key) {
    Position = get_vector(save_key + "Position");
    Rotation = get_vector(save_key + "Rotation");
    Velocity = get_vector(save_key + "Velocity");
    GrabsElapsed = SaveSystem.get_int(save_key + "GrabsElapsed", 0);
  }

  public Vector3 Position { get; private set; }
  public Vector3 Rotation { get; private set; }
  public Vector3 Velocity { get; private set; }
  public int GrabsElapsed { get; private set; }

  public void save(string save_key) {
    set_vector(save_key + "Position", Position);
    set_vector(save_key + "Rotation", Rotation);
    set_vector(save_key + "Velocity", Velocity);
    SaveSystem.set_int(save_key + "GrabsElapsed", GrabsElapsed);
  }

  private static void set_vector(string save_key, Vector3 value) {
    SaveSystem.set_float(save_key + "X", value.x);
    SaveSystem.set_float(save_key + "Y", value.y);
    SaveSystem.set_float(save_key + "Z", value.z);
  }

  private static Vector3 get_vector(string save_key) {
    return new Vector3(SaveSystem.get_float(save_key + "X", 0f), SaveSystem.get_float(save_key + "Y", 0f), SaveSystem.get_float(save_key + "Z", 0f));
  }
}
