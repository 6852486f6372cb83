/*
 * Tracks the world objects inside a sphere trigger on the WorldObject layer and raises entered and
 * exited events when that set changes. It answers closest-object and close-objects queries through
 * GameHelper, using the collider's radius. Collected objects are removed from the list through a
 * static factory event, which is subscribed in Awake and unsubscribed in OnDestroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ClawGripDetector : MonoBehaviour 
{
    private SphereCollider m_collider;

    private List<WorldObject> m_collision_list = new List<WorldObject>();

    public float OriginalRadius { get; private set; }

    public List<WorldObject> Collisions
    {
        get { return m_collision_list; }
        private set { m_collision_list = value; }
    }

    public bool IsColliding
    {
        get { return m_collision_list.Count > 0; }
    }

    public float Radius
    {
        get { return m_collider.radius; }
        set { m_collider.radius = value; }
    }

    public event Action<WorldObject> on_object_entered_event;
    public event Action<WorldObject> on_object_exited_event;

    public void OnTriggerEnter(Collider trigger)
    {
        if (trigger.gameObject.layer != LayerDefinitions.WorldObject)
        {
            return;
        }

        var world_object = trigger.gameObject.GetComponent<WorldObject>();
        if (world_object == null)
        {
            return;
        }

        // An enter for an object already in the list neither adds it again nor raises the event.
        if (!Collisions.Contains(world_object))
        {
            Collisions.Add(world_object);

            if (on_object_entered_event != null)
            {
                on_object_entered_event(world_object);
            }
        }
    }

    public void OnTriggerExit(Collider trigger)
    {
        if (trigger.gameObject.layer != LayerDefinitions.WorldObject)
        {
            return;
        }

        var world_object = trigger.gameObject.GetComponent<WorldObject>();
        if (world_object == null)
        {
            return;
        }

        // Remove returns false for an object that is not tracked, so the exit event fires only for
        // objects that were in the list.
        if (Collisions.Remove(world_object))
        {
            if (on_object_exited_event != null)
            {
                on_object_exited_event(world_object);
            }
        }
    }

    public WorldObject get_closest_object(float radius_multiplier = 1.0f)
    {
        // The multiplier scales the radius for this query only; Radius itself stays unchanged.
        return GameHelper.calculate_closest_collision(m_collider, Collisions, Radius * radius_multiplier);
    }

    public List<WorldObject> get_close_objects()
    {
        return GameHelper.get_close_objects(m_collider, Collisions, Radius);
    }

    private void on_world_object_collected_listener(WorldObject world_object)
    {
        if (Collisions.Count > 0)
        {
            // A collected object leaves the list without raising the exit event.
            Collisions.Remove(world_object);
        }
    }

    private void Awake()
    {
        m_collider = GetComponent<SphereCollider>();
        // Keeps the collider's starting radius, because Radius can be changed later through its
        // setter.
        OriginalRadius = Radius;

        WorldObjectFactory.on_world_object_collected_event += on_world_object_collected_listener;
    }

    private void OnDestroy()
    {
        WorldObjectFactory.on_world_object_collected_event -= on_world_object_collected_listener;
    }
}
