using UnityEngine;
using System.Collections.Generic;

public class SpawnLogic : MonoBehaviour
{
    [System.Serializable]
    private class Category : IUtilityObject
    {
        [SerializeField]
        private float m_utility;

        public virtual float Utility
        {
            get { return m_utility; }
        }
    }

    [System.Serializable]
    private class PrizeCategory : Category
    {
        [SerializeField]
        private float m_utility_low_prize_to_capsule_ratio;
        [SerializeField]
        private float m_low_prize_to_capsule_ratio_threshold;

        /// <summary>
        /// Lerp clamps its factor to 0..1, so prize utility falls from the full value toward the
        /// low-ratio value as prizes become scarce relative to capsules.
        /// </summary>
        public override float Utility
        {
            get { return Mathf.Lerp(m_utility_low_prize_to_capsule_ratio, base.Utility, get_normalized_low_prize_to_capsule_ratio()); }
        }

        /// <summary>
        /// Returns 1 when the prize-to-capsule ratio is at or above the threshold. With 2 prizes, 4
        /// capsules and a threshold of 1, the result is 0.5.
        /// </summary>
        private float get_normalized_low_prize_to_capsule_ratio()
        {
            List<WorldObject> spawned_objects = MonoBehaviourSingleton<WorldObjectFactory>.Instance.SpawnedObjects;

            // Count up the number of each
            float num_prizes = 0.0f;
            float num_capsules = 0.0f;

            for (int i = 0; i < spawned_objects.Count; i++)
            {
                if (spawned_objects[i].LootReference is LootPrize)
                {
                    num_prizes++;
                }

                if (spawned_objects[i].LootReference is LootCapsule)
                {
                    num_capsules++;
                }
            }

            // With no capsules spawned the ratio is undefined, so prizes get their full base
            // utility.
            if (num_capsules == 0)
            {
                return 1.0f;
            }

            // A zero threshold divides by zero; Lerp then clamps the infinity to 1, and a 0/0 NaN
            // is not clamped.
            return Mathf.Lerp(0.0f, 1.0f, (num_prizes / num_capsules) / m_low_prize_to_capsule_ratio_threshold);
        }
    }

    private const string GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY = "SpawnLogic::GrabsUntilCapsuleMysteryReward";

    [SerializeField]
    private PrizeCategory m_prizes;
    [SerializeField]
    private Category m_capsules;
    [SerializeField]
    private Category m_boosts;
    [SerializeField]
    private Category m_claws;
    [SerializeField]
    private Category m_resources;

    [SerializeField]
    private float m_capsule_mystery_reward_grab_variance;
    [SerializeField]
    private int m_capsule_mystery_reward_grabs_default;
    [SerializeField]
    private int m_capsule_mystery_reward_grabs_min;
    [SerializeField]
    private int m_capsule_mystery_reward_grabs_max;
    [SerializeField]
    private int m_capsule_mystery_reward_grabs_decline_step;

    private Category[] m_main_categories;

    public int GrabsUntilCapsuleMysteryReward
    {
        get
        {
            // Default 0 means "due now" if the key is missing; on_world_setup writes a real value
            // first.
            return SaveSystem.get_int(GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, 0);
        }
        private set
        {
            SaveSystem.set_int(GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, value);
        }
    }

    public void on_world_setup()
    {
        if (!SaveSystem.has_key(GRABS_UNTIL_CAPSULE_MYSTERY_REWARD_SAVE_KEY, SaveKeyType.Other))
        {
            reset_capsule_mystery_reward_tracker();
        }
    }

    public LootBase request_random_loot()
    {
        // Only prizes and capsules are drawn here; any other result returns null.
        Category category = UtilityHelper.get_random_object(m_main_categories);

        if (category == m_prizes)
        {
            return MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize();
        }
        else if (category == m_capsules)
        {
            return get_random_capsule();
        }

        return null;
    }

    public LootCapsule get_random_capsule()
    {
        // Return a capsule mystery reward capsule if ready
        if (ready_for_capsule_mystery_reward())
        {
            return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleMysteryReward>();
        }

        // Choose a random capsule category to spawn
        List<Category> categories = new List<Category>();

        if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Resource))
        {
            categories.Add(m_resources);
        }

        if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Boost))
        {
            categories.Add(m_boosts);
        }

        if (MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.Claw))
        {
            categories.Add(m_claws);
        }

        // Null when no capsule type is unlocked; callers must handle a null capsule.
        if (categories.Count <= 0)
        {
            return null;
        }

        Category category = UtilityHelper.get_random_object(categories);

        if (category == m_resources)
        {
            return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleResource>();
        }
        else if (category == m_boosts)
        {
            return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleBoost>();
        }
        else if (category == m_claws)
        {
            return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<LootCapsuleClaw>();
        }

        return null;
    }

    /// <summary>
    /// Creates and returns a new loot instance based off of the specified type.
    /// </summary>
    public LootBase request_random_loot<T>() where T : LootBase
    {
        if (typeof(T) == typeof(LootPrize))
        {
            // Return a prize
            return MonoBehaviourSingleton<PrizeManager>.Instance.get_random_current_prize();
        }
        else if (typeof(T) == typeof(LootCapsule))
        {
            // Return a capsule
            return get_random_capsule();
        }

        // Return a random capsule of a type that is unlocked
        return MonoBehaviourSingleton<CapsuleManager>.Instance.get_random_capsule<T>();
    }

    /// <summary>
    /// Indicates whether the capsule mystery reward just became ready for a spawn.
    /// </summary>
    private bool ready_for_capsule_mystery_reward()
    {
        // Don't spawn a mystery reward capsule if mystery reward capsules are locked
        if (!MonoBehaviourSingleton<CapsuleManager>.Instance.is_unlocked(CapsuleType.MysteryReward))
        {
            return false;
        }

        // Don't spawn a mystery reward capsule if one has already been spawned
        if (MonoBehaviourSingleton<WorldObjectFactory>.Instance.is_spawned<LootCapsuleMysteryReward>(true))
        {
            return false;
        }

        // Only spawn a mystery reward capsule if the grab count since last spawn has been reached
        if (GrabsUntilCapsuleMysteryReward > 0)
        {
            return false;
        }

        // Update the grab count tracker
        reset_capsule_mystery_reward_tracker();

        return true;
    }

    /// <summary>
    /// Resets the number of grabs required until the next capsule mystery reward.
    /// </summary>
    private void reset_capsule_mystery_reward_tracker()
    {
        // Each declined video adds a decline step, so declining pushes the next reward further
        // out.
        GrabsUntilCapsuleMysteryReward = m_capsule_mystery_reward_grabs_default + (m_capsule_mystery_reward_grabs_decline_step * LootCapsuleMysteryReward.NumDeclineVideo);
        // Applies a random fraction of up to plus or minus the variance; with 20 grabs and
        // variance 0.25 the result lands in 15..25 after truncation.
        GrabsUntilCapsuleMysteryReward += (int)(GrabsUntilCapsuleMysteryReward * UnityEngine.Random.Range(-m_capsule_mystery_reward_grab_variance, m_capsule_mystery_reward_grab_variance));
        // The clamp runs before the unlock padding, so the final value can exceed the max.
        GrabsUntilCapsuleMysteryReward = Mathf.Clamp(GrabsUntilCapsuleMysteryReward, m_capsule_mystery_reward_grabs_min, m_capsule_mystery_reward_grabs_max);

        // Find returns null if no MysteryReward lock is configured, which makes the next line
        // throw.
        CapsuleLock capsule_lock = System.Array.Find(MonoBehaviourSingleton<CapsuleManager>.Instance.CapsuleLocks, x => x.CapsuleType == CapsuleType.MysteryReward);
        // Adds the grabs still needed to unlock the type, so the countdown starts only after the
        // unlock.
        GrabsUntilCapsuleMysteryReward += Mathf.Max(0, capsule_lock.UnlockGrabs - Statistics.NumGrabAttempts);
    }

    /// <summary>
    /// Attempts to update the grabs until next capsule mystery reward.
    /// </summary>
    private void on_grab_attempts_changed_listener(int delta)
    {
        // Floored at zero so extra grabs never leave the counter negative.
        GrabsUntilCapsuleMysteryReward = Mathf.Max(0, GrabsUntilCapsuleMysteryReward - delta);
    }

    /// <summary>
    /// Resets the capsule mystery reward tracker when a purchase is made.
    /// </summary>
    private void on_purchase_successful_listener(IAPOffer offer)
    {
        reset_capsule_mystery_reward_tracker();
    }

    /// <summary>
    /// Resets the capsule mystery reward tracker when a video is watched.
    /// </summary>
    private void on_video_completed_listener(int points)
    {
        reset_capsule_mystery_reward_tracker();
    }

    /// <summary>
    /// The main category array is built in Awake, so request_random_loot cannot run before this
    /// component has awoken.
    /// </summary>
    private void Awake()
    {
        m_main_categories = new Category[]
        {
            m_prizes,
            m_capsules
        };

        // Unsubscribed in OnDestroy.
        Statistics.on_grab_attempts_changed_event += on_grab_attempts_changed_listener;
        IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
        GCVideoAds.on_video_completed_event += on_video_completed_listener;
    }

    private void OnDestroy()
    {
        Statistics.on_grab_attempts_changed_event -= on_grab_attempts_changed_listener;
        IAPHelper.on_purchase_successful_event -= on_purchase_successful_listener;
        GCVideoAds.on_video_completed_event -= on_video_completed_listener;
    }
}
