using UnityEngine;
using System;
using System.Collections;

/// <remarks>Component pattern.</remarks>
[RequireComponent(typeof(Rigidbody))]
public class TemporaryDragEffect : MonoBehaviour
{
    [Serializable]
    public class Options
    {
        [SerializeField]
        public float Drag;
        [SerializeField]
        public float DragDuration;
    }

    private Rigidbody m_rigidbody;

    /// <summary>
    /// Plays the drag sequence. Component auto-destroys when complete.
    /// </summary>
    public void play(Options config)
    {
        // Cache Component references for speed
        m_rigidbody = GetComponent<Rigidbody>();

        // Start the drag sequence
        StartCoroutine(drag_coroutine(config));
    }

    /// <summary>
    /// Temporarily applies the drag effect to an RigidBody.
    /// </summary>
    private IEnumerator drag_coroutine(Options config)
    {
        // Cache the original drag
        float original_drag = m_rigidbody.drag;

        // Apply the drag for the specified duration
        m_rigidbody.drag = config.Drag;
        // Scaled game time is used, so a zero timescale holds the drag indefinitely.
        yield return new WaitForSeconds(config.DragDuration);

        // Revert back to the original drag
        m_rigidbody.drag = original_drag;

        // Destroy Component after sequence
        Destroy(this);
    }
}
