/*
 * Makes the material's color flicker. Each cycle picks a random target within the deltas around
 * the base color. It then moves the color toward that target by a random fraction per fixed update
 * until all channels are within tolerance, and repeats. The coroutine starts on enable and stops
 * on disable.
 */
using UnityEngine;
using System.Collections;

public class MeshEffectFlicker : MonoBehaviour
{
    private const float TOLERANCE = 0.005f;

    [SerializeField] private Material m_material;
    [SerializeField] private Color m_base_color;
    [SerializeField, Range(0, 1)] private float m_delta_r;
    [Range(0, 1), SerializeField] private float m_delta_b;
    [SerializeField, Range(0, 1)] private float m_delta_g;
    [SerializeField, Range(0, 1)] private float m_dt_min;
    [SerializeField, Range(0, 1)] private float m_dt_max;


    IEnumerator flicker_coroutine()
    {
        while (true)
        {
            // The channel is clamped at 0 but not at 1. For example, base 0.5 with delta 0.2 gives
            // a target in 0.3–0.7.
            float r = Mathf.Max(0.0f, m_base_color.r + (m_delta_r * Random.Range(-1f, 1f)));
            float g = Mathf.Max(0.0f, m_base_color.g + (m_delta_g * Random.Range(-1f, 1f)));
            float b = Mathf.Max(0.0f, m_base_color.b + (m_delta_b * Random.Range(-1f, 1f)));

            // This is a per-step lerp fraction, not a time. For example, 0.5 halves the remaining
            // gap on each fixed update.
            float t = Random.Range(m_dt_min, m_dt_max);
            while (Mathf.Abs(r - m_material.color.r) > TOLERANCE ||
                   Mathf.Abs(g - m_material.color.g) > TOLERANCE ||
                   Mathf.Abs(b - m_material.color.b) > TOLERANCE)
            {
                // The three-argument Color constructor sets alpha to 1, so any alpha on the
                // material is replaced.
                m_material.color = new Color(Mathf.Lerp(m_material.color.r, r, t), Mathf.Lerp(m_material.color.g, g, t), Mathf.Lerp(m_material.color.b, b, t));
                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForFixedUpdate();
        }
    }

    void OnEnable()
    {
        StartCoroutine(flicker_coroutine());
    }

    void OnDisable()
    {
        // Stopping here lets OnEnable start a single fresh loop each time.
        StopAllCoroutines();
    }
}
