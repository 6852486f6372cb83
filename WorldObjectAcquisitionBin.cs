using UnityEngine;

public class WorldObjectAcquisitionBin : MonoBehaviour
{
    /// <summary>
    /// Any collider entering the trigger is checked; only objects with a WorldObject on the same
    /// GameObject are acquired. Other colliders, such as child colliders, are ignored.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        // Check if the other object is a world object
        WorldObject world_object = other.GetComponent<WorldObject>();

        if (world_object != null)
        {
            // Acquire the object
            MonoBehaviourSingleton<WorldObjectFactory>.Instance.acquire(world_object);
        }
    }
}
