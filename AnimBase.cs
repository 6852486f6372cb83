/*
 * Plays the choreography in a loop. Enabling starts a random wait between the min and max delays,
 * then one play. Its finish callback schedules the next wait, and so on. Subclasses override play
 * to pick paths or targets first, then call the base.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Produces a random animation
/// </summary>
public class AnimBase : MonoBehaviour
{
    [SerializeField] protected Choreography m_choreography;                                                            // animation controller
    [Range(1.0f, 10.0f), SerializeField] private float m_delay_min = 1.0f;                                              // minimum next animation check time
    [Range(1.0f, 10.0f), SerializeField] private float m_delay_max = 1.0f;                                              // maximum next animation check time

    protected virtual void play()
    {
        BezierPath.Options options = new BezierPath.Options();
        // A fresh Options object per play keeps exactly one finish subscription for each run,
        // which chains the next delay.
        options.on_finished_event += on_bezier_finished;
        m_choreography.play(options);
    }

    IEnumerator play_coroutine()
    {
        yield return new WaitForSeconds(Random.Range(m_delay_min, m_delay_max));
        play();
        yield break;
    }

    void on_bezier_finished()
    {
        StartCoroutine(play_coroutine());
    }

    void OnEnable()
    {
        StartCoroutine(play_coroutine());
    }
}
