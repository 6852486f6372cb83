/*
 * Wraps a spawned physics object. Awake caches its transform, collider, rigidbody and child mesh
 * renderer, sets drag and center of mass, and subscribes to grab-attempt changes so GrabsElapsed
 * counts grabs while the object is active. Entering a trigger on the Targeter layer swaps in the
 * targeted materials and raises the targeted event; leaving it strips them and raises the
 * untargeted event. apply_data restores position, rotation, velocity and grab count from save
 * data.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class WorldObject : MonoBehaviour
{
    /// <summary>
    /// Set on the rigidbody in Awake; a TemporaryDragEffect on this body puts back whatever drag it
    /// found when it started.
    /// </summary>
    public const float DEFAULT_DRAG = 2.5f;

    public static event System.Action<WorldObject> on_world_object_targeted_event;
    public static event System.Action<WorldObject> on_world_object_untargeted_event;

    [SerializeField]
    private Material[] m_targeted_materials;

    private MeshRenderer m_mesh;
    /// <summary>
    /// Captured in Awake and used only when stripping targeted materials leaves the renderer with
    /// none.
    /// </summary>
    private Material[] m_default_materials;
    private Collider m_collider;
    private Rigidbody m_rigidbody;
    private Transform m_transform;
    [SerializeField]
    private Vector3 m_center_of_mass_override = MathHelper.VECTOR3_ZERO;

    public LootBase LootReference
    {
        get;
        set;
    }

    public SpawnSource SpawnSource
    {
        get;
        set;
    }

    public AcquisitionType AcquisitionType
    {
        get;
        set;
    }

    /// <summary>
    /// Changed only by the grab listener and apply_data.
    /// </summary>
    public int GrabsElapsed
    {
        get;
        private set;
    }

    public Collider Collider
    {
        get { return m_collider; }
    }

    public Vector3 Position
    {
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }

    public Vector2 ScreenPosition
    {
        get
        {
            // Prizes should track the center of their model intead of their transform
            Vector3 target_offset = new Vector3(0.0f, (LootReference is LootPrize) ? m_collider.bounds.extents.y : 0.0f, 0.0f);
            return GameHelper.screen_position(m_transform, -target_offset); // Account for floating prize offsetting
        }
    }

    public Transform Parent
    {
        get { return m_transform.parent; }
        set { m_transform.parent = value; }
    }

    public bool IsKinematic
    {
        get { return m_rigidbody.isKinematic; }
        set { m_rigidbody.isKinematic = value; }
    }

    public Vector3 Velocity
    {
        get { return m_rigidbody.velocity; }
        set { m_rigidbody.velocity = value; }
    }

    public Material[] SharedMaterials
    {
        get { return m_mesh.sharedMaterials; }
        set { m_mesh.sharedMaterials = value; }
    }

    public int MeshLayer
    {
        get { return m_mesh.gameObject.layer; }
        set { m_mesh.gameObject.layer = value; }
    }

    public WorldObjectSaveData SaveData
    {
        get
        {
            // Each read constructs a new WorldObjectSaveData from this object.
            return new WorldObjectSaveData(this);
        }
    }

    public void apply_data(WorldObjectSaveData data)
    {
        // Null data leaves the object untouched.
        if (data == null)
        {
            return;
        }

        m_transform.position = data.Position;
        // Rotation is saved as Euler angles and converted back to a quaternion here.
        m_transform.rotation = Quaternion.Euler(data.Rotation);
        m_rigidbody.velocity = data.Velocity;

        GrabsElapsed = data.GrabsElapsed;
    }

    public void remove_targeted_material()
    {
        // Remove the targeted material
        List<Material> materials = new List<Material>(m_mesh.sharedMaterials);

        // Walks backwards so RemoveAt does not shift entries still to be checked; the break
        // removes each slot at most once. Example: [default, highlight] with targeted [highlight]
        // becomes [default].
        for (int i = materials.Count - 1; i >= 0; i--)
        {
            foreach (Material targeted_material in m_targeted_materials)
            {
                if (materials[i] == targeted_material)
                {
                    materials.RemoveAt(i);
                    break;
                }
            }
        }

        // OnTriggerEnter replaces the whole array, so removing the targeted materials usually
        // empties the list, and the Awake default is restored.
        if (materials.Count == 0)
        {
            materials.AddRange(m_default_materials);
        }

        m_mesh.sharedMaterials = materials.ToArray();

        if (on_world_object_untargeted_event != null)
        {
            on_world_object_untargeted_event(this);
        }
    }

    public void on_grab_attempts_changed_listener(int delta)
    {
        // Grabs that happen while the object is inactive are not counted.
        if (gameObject.activeSelf)
        {
            GrabsElapsed += delta;
        }
    }

    public void OnTriggerEnter(Collider trigger)
    {
        int layer = trigger.gameObject.layer;

        if (layer == LayerDefinitions.Targeter)
        {
            // Replaces the whole material array rather than appending to it.
            m_mesh.sharedMaterials = m_targeted_materials;

            if (on_world_object_targeted_event != null)
            {
                on_world_object_targeted_event(this);
            }
        }
    }

    private void OnTriggerExit(Collider trigger)
    {
        int layer = trigger.gameObject.layer;

        if (layer == LayerDefinitions.Targeter)
        {
            remove_targeted_material();
        }
    }

    private void OnDestroy()
    {
        // Matches the subscription in Awake, so the static event stops calling this object once it
        // is destroyed.
        Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
    }

    private void Awake()
    {
        // Cache references
        m_transform = transform;
        m_collider = GetComponent<Collider>();
        m_rigidbody = GetComponent<Rigidbody>();
        m_mesh = GetComponentInChildren<MeshRenderer>();
        // Only the first shared material is kept, so a multi-material mesh returns to that single
        // material after being untargeted.
        m_default_materials = new Material[] { m_mesh.sharedMaterial };

        // Set the rigidbody settings
        m_rigidbody.centerOfMass = m_center_of_mass_override;
        m_rigidbody.drag = DEFAULT_DRAG;

        // Default to a claw grab
        AcquisitionType = AcquisitionType.ClawGrab;

        // Register for events
        Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
    }
}
