using System;
using UnityEngine;

/// <summary>
/// Produces a random cloud flythrough animation
/// </summary>
public class AnimBoardwalkClouds : AnimBase
{    
    [SerializeField] private Transform[]     m_clouds;          // cloud model options
    [SerializeField] private BezierPath[]    m_beziers;         // cloud path options

    /// <summary>
    /// Path and cloud are picked independently, so both arrays must be non-empty.
    /// </summary>
    protected override void play()
    {
        m_choreography.BezierPath = m_beziers[UnityEngine.Random.Range(0, m_beziers.Length)];
        m_choreography.BezierPath.Target = m_clouds[UnityEngine.Random.Range(0, m_clouds.Length)];
        base.play();
    }
}
