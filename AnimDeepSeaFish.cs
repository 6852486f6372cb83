using System;
using UnityEngine;

/// <summary>
/// Produces a random fish animation
/// </summary>
public class AnimDeepSeaFish : AnimBase
{    
    [SerializeField] private BezierPath[] m_beziers_ltr;    // fish path options (left to right)
    [SerializeField] private BezierPath[] m_beziers_rtl;    // fish path options (right to left)
    [SerializeField] private Transform[]  m_targets_ltr;    // fish model options (left to right)
    [SerializeField] private Transform[]  m_targets_rlt;    // fish model options (right to left)

    /// <summary>
    /// Half the time the fish goes left to right; path and model are then both taken from that
    /// direction's arrays.
    /// </summary>
    protected override void play()
    {
        bool ltr = UnityEngine.Random.value < 0.5f;

        BezierPath[] beziers = ltr ? m_beziers_ltr : m_beziers_rtl;
        Transform[] targets = ltr ? m_targets_ltr : m_targets_rlt;

        // Each direction needs at least one path and one model.
        m_choreography.BezierPath = beziers[UnityEngine.Random.Range(0, beziers.Length)];
        m_choreography.BezierPath.Target = targets[UnityEngine.Random.Range(0, targets.Length)];
        base.play();
    }
}
