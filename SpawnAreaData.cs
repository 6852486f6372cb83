/*
 * Serializable rectangle described by a center and a size, plus two stored colors. The edge
 * properties are recomputed from the center and half-extents on every read, so changing Width,
 * Height or CenterPosition moves all four edges at once. SpawnArea reads these edges to build its
 * spawn zones, treating this rectangle's y as world z.
 */
using UnityEngine;

[System.Serializable]
public class SpawnAreaData
{
    [SerializeField]
    private float m_height = 10.0f;
    [SerializeField]
    private float m_width = 10.0f;
    [SerializeField]
    private Color m_handles_rect_face_color = Color.white;
    [SerializeField]
    private Color m_handles_rect_outline_color = Color.magenta;
    [SerializeField]
    private Vector2 m_center_position = MathHelper.VECTOR2_ZERO;

    public float Height
    {
        get
        {
            return m_height;
        }
        set
        {
            m_height = value;
        }
    }

    public float Width
    {
        get
        {
            return m_width;
        }
        set
        {
            m_width = value;
        }
    }

    public Color HandlesRectFaceColor
    {
        get
        {
            return m_handles_rect_face_color;
        }
        set
        {
            m_handles_rect_face_color = value;
        }
    }

    public Color HandlesRectOutlineColor
    {
        get
        {
            return m_handles_rect_outline_color;
        }
        set
        {
            m_handles_rect_outline_color = value;
        }
    }

    public Vector2 CenterPosition
    {
        get
        {
            return m_center_position;
        }
        set
        {
            m_center_position = value;
        }
    }

    /// <summary>
    /// Half the height; with the default of 10, Top and Bottom sit 5 units either side of the
    /// center.
    /// </summary>
    public float HeightFromCenter
    {
        get { return m_height * 0.5f; }
    }

    public float WidthFromCenter
    {
        get { return m_width * 0.5f; }
    }

    /// <summary>
    /// Example: center x 2 with width 10 gives Left -3 and Right 7.
    /// </summary>
    public float Left
    {
        get { return CenterPosition.x - WidthFromCenter; }
    }

    public float Right
    {
        get { return CenterPosition.x + WidthFromCenter; }
    }

    /// <summary>
    /// Top is the larger y value, since the half-height is added rather than subtracted.
    /// </summary>
    public float Top
    {
        get { return CenterPosition.y + HeightFromCenter; }
    }

    public float Bottom
    {
        get { return CenterPosition.y - HeightFromCenter; }
    }
}
