/*
 * While the boost is active, resource capsules' mesh renderers have a configured original material
 * swapped for an effect material, and float properties of the effect material are animated in a
 * loop. When the loop finds the boost inactive, it puts the original material back on the spawned
 * capsules. Activation, world loading, spawning and untargeting each apply the swap again. A flag
 * keeps only one animation loop running at a time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoostResourceMultiplier : Boost
{
    [SerializeField]
    private Material m_original_material;
    [SerializeField]
    private Material m_effect_material;
    [SerializeField]
    private MaterialPropertyFloatInterpolationData[] m_float_interpolations;
    private bool m_effect_coroutine_active;

	public override void activate(BoostActivationType type, float? time = null)
    {
        base.activate(type, time);

        StartCoroutine(resource_capsule_effect_coroutine());
    }

    private void apply_effect_material(WorldObject obj)
    {
        // Only resource capsule loot gets the effect material.
        if (!(obj.LootReference is LootCapsuleResource))
        {
            return;
        }

        // Iterate through the mesh renderers in the gameObject and the children
        var renderers = obj.gameObject.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var renderer in renderers)
        {
            // The array returned by sharedMaterials is a copy, so it has to be assigned back for
            // the swap to take effect.
            var materials = renderer.sharedMaterials;
            for (int i = 0; i < materials.Length; i++)
            {
                // Only replace original resource capsule materials
                if (materials[i] == m_original_material)
                {
                    materials[i] = m_effect_material;
                }
            }
            renderer.sharedMaterials = materials;
        }
    }

    private void reset_materials()
    {
        // Only objects still in SpawnedObjects are restored.
        foreach (var obj in MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects)
        {
            if (!(obj.LootReference is LootCapsuleResource))
            {
                continue;
            }

            // Iterate through the mesh renderers in the gameObject and the children
            var renderers = obj.gameObject.GetComponentsInChildren<MeshRenderer>(true);
            foreach (var renderer in renderers)
            {
                var materials = renderer.sharedMaterials;
                for (int i = 0; i < materials.Length; i++)
                {
                    // Only restore materials that were replaced by the effect
                    if (materials[i] == m_effect_material)
                    {
                        materials[i] = m_original_material;
                    }
                }
                renderer.sharedMaterials = materials;
            }
        }
    }

    private IEnumerator resource_capsule_effect_coroutine()
    {
        // Check for unclaimed loot...
        MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects.ForEach(x => apply_effect_material(x));

		// The material swap above still runs when the loop is already running.
		if (m_effect_coroutine_active)
		{
			yield break;
		}

        // The flag is set before the first yield, so any later call only reapplies the materials
        // and then exits.
        m_effect_coroutine_active = true;
        while (m_effect_coroutine_active)
        {
            // Every interpolation except the last starts without waiting; the last is yielded on,
            // so each pass lasts as long as it does. For example, with 3 entries, 0 and 1 start
            // and the loop waits on 2.
            for (int i = 0; i < m_float_interpolations.Length - 1; ++i)
            {
                StartCoroutine(m_float_interpolations[i].interpolate_coroutine(m_effect_material));
            }
            // With nothing to animate the loop checks the boost each frame.
            yield return m_float_interpolations.Length == 0 ? null : StartCoroutine(m_float_interpolations[m_float_interpolations.Length - 1].interpolate_coroutine(m_effect_material));

            // The boost is checked only after each pass, so the materials are restored at the end
            // of a pass rather than at the moment the boost ends.
            if (!IsActive)
            {
                m_effect_coroutine_active = false;
                reset_materials();
                yield break;
            }
        }
    }

    private void on_object_spawned_listener(WorldObject obj)
    {
        if (!IsActive)
        {
            return;
        }

        apply_effect_material(obj);
    }

    private void on_objects_loaded_listener()
    {
        if (!IsActive)
        {
            return;
        }

        // Restarting the coroutine applies the swap to every spawned object; if the loop is
        // already running, it only does the swap.
        StartCoroutine(resource_capsule_effect_coroutine());
    }

    private void on_world_object_untargeted_listener(WorldObject obj)
    {
        if (!IsActive)
        {
            return;
        }

        // An object that is untargeted while the boost is active has the swap applied again.
        apply_effect_material(obj);
    }

    protected override void Awake()
    {
        base.Awake();

        WorldObjectFactory.on_object_spawned_event += on_object_spawned_listener;
        WorldObjectFactory.on_objects_loaded_event += on_objects_loaded_listener;
        WorldObject.on_world_object_untargeted_event += on_world_object_untargeted_listener;
    }

    private void OnDestroy()
    {
        WorldObjectFactory.on_object_spawned_event -= on_object_spawned_listener;
        WorldObjectFactory.on_objects_loaded_event -= on_objects_loaded_listener;
        WorldObject.on_world_object_untargeted_event -= on_world_object_untargeted_listener;
    }
}
