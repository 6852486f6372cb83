/*
 * Tween that spins its transform around the z axis on each update until the tween finishes.
 */
using UnityEngine;

public class TweenSpin : UITweener
{
    [SerializeField] private bool m_clockwise;
    private Transform m_transform;

    protected override void OnUpdate(float factor, bool is_finished)
    {
        if (!is_finished && m_transform != null)
        {
            // The speed is one full turn per duration, scaled by factor. A duration of 2 with
            // factor 1 gives 180° per second, and a duration of 0 or less falls back to one
            // second.
            m_transform.Rotate(0.0f, 0.0f, (m_clockwise ? -1 : 1) * 360.0f * Time.deltaTime / (duration <= 0.0f ? 1.0f : duration) * factor);
        }
    }

    void Awake()
    {
        m_transform = transform;
    }
}
