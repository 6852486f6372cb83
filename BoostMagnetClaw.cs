/*
 * A claw boost that shows a magnet effect and plays a pull sound while the claw grips with the
 * boost active, and stops the effect when a grip fails or the claw opens or loses an object on
 * return. When it is activated as a claw bonus, the effect starts at once. It also supplies
 * weighted values: a random number of objects to drop, taken from the drop data, and a drop weight
 * for each world object, based on its loot. The claw listeners are attached to static events in
 * Awake and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoostMagnetClaw : Boost
{
    [SerializeField]
    private float m_magnet_strength;
    public float MagnetStrength
    {
        get { return m_magnet_strength; }
    }

    [SerializeField]
    private int m_objects_grabbed;
    public int ObjectsGrabbed
    {
        get { return m_objects_grabbed; }
    }

    [SerializeField]
    private MagnetEffectDropData[] m_drop_data;

    [SerializeField]
    private int m_capsule_resource_weight;
    [SerializeField]
    private int m_capsule_boost_weight;
    [SerializeField]
    private int m_capsule_claw_weight;

    public override void activate(BoostActivationType type, float? time = null)
    {
        base.activate(type, time);

        // Only ClawBonus activation starts the effect straight away; other activation types wait
        // for the next grip, which on_grip_listener handles.
        if (type == BoostActivationType.ClawBonus)
        {
            ClawManager.Current.EffectMagnet.start_effect();
            MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MagnetPull, 0f);
        }
    }

    public int get_random_objects_to_drop()
    {
        // Picks one drop entry according to its weight and returns how many objects that entry
        // drops.
        return WeightedObjectHelper.get_random_weighted_entry(m_drop_data).ObjectsDropped;
    }

    public int get_object_drop_weight(WorldObject world_object)
    {
        // A prize weighs its rarity enum cast to int, and each capsule kind uses its serialized
        // weight. Any other loot, including a null LootReference, weighs 0.
        LootPrize prize = world_object.LootReference as LootPrize;
        if (prize != null)
        {
            return (int)prize.Rarity;
        }
        if (world_object.LootReference is LootCapsuleResource)
        {
            return m_capsule_resource_weight;
        }
        if (world_object.LootReference is LootCapsuleBoost)
        {
            return m_capsule_boost_weight;
        }
        if (world_object.LootReference is LootCapsuleClaw)
        {
            return m_capsule_claw_weight;
        }

        return 0;
    }

    private void on_grip_listener(List<WorldObject> world_objects)
    {
        // A grip while the boost is inactive leaves the effect off.
        if (!IsActive)
        {
            return;
        }

        ClawManager.Current.EffectMagnet.start_effect();
        MonoBehaviourSingleton<SoundManager>.Instance.play_sound(SoundType.MagnetPull, 0f);
    }

    private void on_grip_failed_listener(WorldObject world_object)
    {
        ClawManager.Current.EffectMagnet.stop_effect();
    }

    private void on_claw_state_change_listener(ClawState claw_state)
    {
        // Only Opening and ObjectLostOnReturn stop the effect; every other state leaves it
        // running.
        if (claw_state != ClawState.Opening &&
            claw_state != ClawState.ObjectLostOnReturn)
        {
            return;
        }

        ClawManager.Current.EffectMagnet.stop_effect();
    }

    /// <summary>
    /// Events are static; OnDestroy unsubscribes them.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        ClawLogic.on_grip_event += on_grip_listener;
        ClawLogic.on_grip_failed_event += on_grip_failed_listener;
        ClawLogic.on_claw_state_change_event += on_claw_state_change_listener;
    }

    private void OnDestroy()
    {
        ClawLogic.on_grip_event -= on_grip_listener;
        ClawLogic.on_grip_failed_event -= on_grip_failed_listener;
        ClawLogic.on_claw_state_change_event -= on_claw_state_change_listener;
    }
}
