/*
 * Before each base play, activates one randomly chosen butterfly and deactivates all the others.
 */
using System;
using UnityEngine;

/// <summary>
/// Selects a random butterfly
/// </summary>
public class AnimMedievalButterfly : AnimBase
{
    [SerializeField] private GameObject[] m_butterflies;    // butterfly options

    protected override void play()
    {
        // The integer Range excludes the upper bound, so the index is valid. An empty array makes
        // the loop a no-op.
        int index = UnityEngine.Random.Range(0, m_butterflies.Length);
        for (int i = 0; i < m_butterflies.Length; i++)
        {
            NGUITools.SetActive(m_butterflies[i], i == index);
        }

        base.play();
    }
}
