/*
 * Holds four integer counters for mission assistance and persists them through SaveSystem, each
 * under a key made by appending a fixed suffix to a prefix the caller passes in.
 */
using UnityEngine;

public class MissionAssistanceData
{
    private const string GRAB_THRESHOLD_SAVE_KEY = "::GrabThreshold";
    private const string GRAB_COUNT_SAVE_KEY = "::GrabCount";
    private const string SPAWN_COUNT_SAVE_KEY = "::SpawnCount";
    private const string SPAWN_MAX_SAVE_KEY = "::SpawnMax";
    
    public int GrabThreshold = 0;
    public int GrabCount = 0;
    public int SpawnCount = 0;
    public int SpawnMax = 0;
    
    public void save(string save_key)
    {
        SaveSystem.set_int(save_key + GRAB_THRESHOLD_SAVE_KEY, GrabThreshold);
        SaveSystem.set_int(save_key + GRAB_COUNT_SAVE_KEY, GrabCount);
        SaveSystem.set_int(save_key + SPAWN_COUNT_SAVE_KEY, SpawnCount);
        SaveSystem.set_int(save_key + SPAWN_MAX_SAVE_KEY, SpawnMax);
    }
    
    /// <summary>
    /// Each counter falls back to 0 when its key is missing, so loading a prefix that was never
    /// saved yields all zeros. Save and load must use the same prefix: "abc" reads and writes
    /// "abc::GrabCount".
    /// </summary>
    public void load(string save_key)
    {
        GrabThreshold = SaveSystem.get_int(save_key + GRAB_THRESHOLD_SAVE_KEY, 0);
        GrabCount = SaveSystem.get_int(save_key + GRAB_COUNT_SAVE_KEY, 0);
        SpawnCount = SaveSystem.get_int(save_key + SPAWN_COUNT_SAVE_KEY, 0);
        SpawnMax = SaveSystem.get_int(save_key + SPAWN_MAX_SAVE_KEY, 0);
    }
}
