using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Swaps sprites at a given index
/// </summary>
public class SpriteSwapper : MonoBehaviour
{
    /// <summary>
    /// Serialized swap wrapper
    /// </summary>
    [System.Serializable]
    public class Swap
    {
        [SerializeField] private SpriteSwapType   m_type;                   // type of swap
        [SerializeField] private SpriteRenderer[] m_sprite_renderers;       // sprite renderers
        [SerializeField] private Sprite[]         m_replacements;           // replacement sprites

        public SpriteSwapType Type { get { return m_type; } }
        public SpriteRenderer[] Renderers { get { return m_sprite_renderers; } }
        public Sprite[] Replacements { get { return m_replacements; } }
    }

    [SerializeField] private Swap[] m_swaps;                                    // serialized swaps
    private Dictionary<SpriteSwapType, Swap> m_swaps_dictionary;                // map of swaps

    /// <summary>
    /// Performs a swap on a sprite renderer
    /// </summary>
    public void perform_swap(SpriteSwapType type)
    {
        // Builds the map if this is called before Awake has run.
        if (m_swaps_dictionary == null)
        {
            build_dictionary();
        }

        Swap to_swap = null;
        m_swaps_dictionary.TryGetValue(type, out to_swap);

        if (to_swap == null)
        {
            return;
        }

        for (int i = 0; i < to_swap.Renderers.Length && i < to_swap.Replacements.Length; i++)
        {
            to_swap.Renderers[i].sprite = to_swap.Replacements[i];
        }

    }

    /// <summary>
    /// Builds the swaps dictionary
    /// </summary>
    private void build_dictionary()
    {
        m_swaps_dictionary = new Dictionary<SpriteSwapType, Swap>();

        if (m_swaps == null)
        {
            return;
        }

        // If two entries share a type, the later one wins.
        foreach (Swap s in m_swaps)
        {
            m_swaps_dictionary[s.Type] = s;
        }
    }

    void Awake()
    {
        build_dictionary();
    }
}
