/*
 * Picks random ground positions for spawning. Awake turns the machine and bin rectangles into two
 * zones, each weighted by its area. get_random_spawn_position asks the weighted helper for a zone,
 * which reads each zone's Weight. It then draws a uniform point inside that zone and offsets it by
 * the position cached in Awake, so Awake must run before any draw.
 */
using UnityEngine;

public class SpawnArea : MonoBehaviour
{
    private class SpawnZone : IWeightedObject
    {
        private const float AREA_MULTIPLIER_FOR_WEIGHT = 10000.0f;
        private int m_weight;

        public SpawnZone(float left, float right, float top, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;

            // Area is scaled by 10000 and truncated to int, so small rectangles still get distinct
            // weights; e.g. 0.5 wide by 0.2 tall gives 0.1 * 10000 = 1000.
            m_weight = (int)((Right - Left) * (Top - Bottom) * AREA_MULTIPLIER_FOR_WEIGHT);
        }

        int IWeightedObject.Weight
        {
            get
            {
                return m_weight;
            }
        }

        public float Left
        {
            get;
            set;
        }

        public float Right
        {
            get;
            set;
        }

        public float Top
        {
            get;
            set;
        }

        public float Bottom
        {
            get;
            set;
        }
    }

    [SerializeField]
    public SpawnAreaData m_machine_area;
    [SerializeField]
    public SpawnAreaData m_bin_area;
    [SerializeField]
    public Transform m_tutorial_position;

    private SpawnZone[] m_spawn_zones;
    /// <summary>
    /// Set once in Awake, so moving the object afterwards does not move the spawn points.
    /// </summary>
    private Vector3 m_position = MathHelper.VECTOR3_ZERO;

    public SpawnAreaData MachineArea
    {
        get
        {
            return m_machine_area;
        }
    }

    public SpawnAreaData BinArea
    {
        get
        {
            return m_bin_area;
        }
    }

    public Vector3 TutorialPosition
    {
        get
        {
            return m_tutorial_position.position;
        }
    }

    public Vector3 get_random_spawn_position()
    {
        SpawnZone spawn_zone = WeightedObjectHelper.get_random_object<SpawnZone>(m_spawn_zones);

        // When no zone comes back, the area's cached origin is returned instead.
        if (spawn_zone == null)
        {
            return m_position;
        }

        // Rectangle x maps to world x and rectangle Bottom/Top map to world z; height stays at the
        // cached y.
        return new Vector3(m_position.x + UnityEngine.Random.Range(spawn_zone.Left, spawn_zone.Right),
                           m_position.y,
                           m_position.z + UnityEngine.Random.Range(spawn_zone.Bottom, spawn_zone.Top));
    }

    private void Awake()
    {
        m_position = transform.position;

        // The first zone spans the machine's full width from the bin's top edge up to the
        // machine's top; the second runs from the bin's right edge to the machine's right across
        // the bin's height.
        m_spawn_zones = new SpawnZone[]
        {
            new SpawnZone(MachineArea.Left, MachineArea.Right, MachineArea.Top, BinArea.Top),
            new SpawnZone(BinArea.Right, MachineArea.Right, BinArea.Top, BinArea.Bottom)
        };
    }
}
