/*
 * Owns the child Boost components and a list of boost offers, activates boosts, and runs a
 * coroutine that polls once a second and, after a countdown, picks one offer and raises
 * on_boost_offer_available_event. on_setup must run before anything else: it fills Boosts,
 * subscribes to the offer accepted and expired events and starts the coroutine. load and save pass
 * through to every boost and offer and also store the number of expired offers. Each expired offer
 * lengthens the wait before the next one, up to a cap. Accepting or expiring an offer restarts the
 * coroutine.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class BoostManager : MonoBehaviourSingletonVersioned<BoostManager>
{
    private const string EXPIRED_OFFERS_SAVE_KEY = "BoostManager::ExpiredOffers";
    private const float OFFER_POLL_RATE = 1.0f;

    [SerializeField]
    private List<BoostOffer> m_offers;
    [SerializeField]
    private float m_expiring_threshold;
    [SerializeField]
    private float m_default_offer_rate;
    [SerializeField]
    private float m_max_offer_rate;
    [SerializeField]
    private float m_expired_step;
    [SerializeField]
    private int m_expires_until_step;

    [SerializeField]
    private int m_max_active_boosts;
    public int MaxActiveBoosts
    {
        get { return m_max_active_boosts; }
    }

    public bool HasMaxActiveBoosts
    {
        // Counts the active boosts again on every read, so Boosts must already be filled by
        // on_setup.
        get { return get_active_boosts().Count >= MaxActiveBoosts; }
    }

    public List<Boost> Boosts { get; private set; }

    public bool IsPaused { get; set; }
    public float TimeUntilOffer
    {
        get { return m_time_until_offer; }
    }

    private float m_time_until_offer;
    private int m_expired_offers;

    public static event Action<BoostOffer> on_boost_offer_available_event;

    public override int SystemVersion
    {
        get { return 1; }
    }

    protected override string SystemSaveKey
    {
        get { return "BoostManager"; }
    }

    public void on_setup()
    {
        Boosts = new List<Boost>(GetComponentsInChildren<Boost>());

        BoostOffer.on_boost_offer_accepted_event += on_boost_offer_accepted_listener;
        BoostOffer.on_boost_offer_expired_event += on_boost_offer_expired_listener;
        StartCoroutine(offer_coroutine(OFFER_POLL_RATE));
    }

    /// <summary>
    /// Only premium, limited and primary currencies can be multiplied.
    /// </summary>
    public static bool can_be_multiplied(PlayerResourceType type)
    {
        return type == PlayerResourceType.CurrencyPremium ||
               type == PlayerResourceType.CurrencyLimited ||
               type == PlayerResourceType.CurrencyPrimary;
    }

    public Boost get_boost(BoostType type)
    {
        // Returns the first boost of that type, or null when there is none.
        return Boosts.FirstOrDefault(x => x.BoostType == type);
    }

    public List<Boost> get_active_boosts()
    {
        return Boosts.FindAll(x => x.IsActive);
    }

    public Boost activate_random_boost(BoostActivationType activation_type, float? time = null)
    {
        // Passes the random boost's type through try_activate_boost, so the max-active rule still
        // applies.
        return try_activate_boost(UtilityHelper.get_random_object(Boosts).BoostType, activation_type, time);
    }

    public Boost try_activate_boost(BoostType type, BoostActivationType activation_type, float? time = null)
    {
        Boost boost = null;

        // Once the limit is reached, the requested type is ignored and a random boost that is
        // already active is activated again instead.
        if (MonoBehaviourSingleton<BoostManager>.Instance.HasMaxActiveBoosts)
        {
            boost = MonoBehaviourSingleton<BoostManager>.Instance.get_random_active_boost();
        }
        else
        {
            boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(type);
        }

        boost.activate(activation_type, time);
        return boost;
    }

    public override void load()
    {
        base.load();

        Boosts.ForEach(x => x.load());
        m_offers.ForEach(x => x.load());

        // A missing key reads as 0 expired offers.
        m_expired_offers = SaveSystem.get_int(EXPIRED_OFFERS_SAVE_KEY, 0);
    }

    public override void save()
    {
        base.save();

        Boosts.ForEach(x => x.save());
        m_offers.ForEach(x => x.save());

        SaveSystem.set_int(EXPIRED_OFFERS_SAVE_KEY, m_expired_offers);
    }

    private Boost get_random_active_boost()
    {
        var boosts = get_active_boosts();
        if (boosts.Count > 0)
        {
            return UtilityHelper.get_random_object(boosts);
        }

        return null;
    }

    private float calculate_next_time_until_offer()
    {
        // The division is integer division, so the step is added once per full group of expiries.
        // For example, with default 60, step 10, group size 3 and 7 expiries: 7/3=2, so 60+20=80,
        // which is then capped at m_max_offer_rate.
        return Math.Min(m_default_offer_rate + (m_expired_offers / m_expires_until_step * m_expired_step), m_max_offer_rate);
    }

    private IEnumerator offer_coroutine(float initial_delay = 0.0f)
    {
        // initial_delay is OFFER_POLL_RATE at setup, 0 after an accept, and the expired offer's
        // Duration after an expiry.
        yield return new WaitForSeconds(initial_delay);

        // The delays here are irrelevant if this is a coroutine for an offer that expired..
        // we're just taking the opportunity to set up some time before the next offer.
        float min_delay = m_expiring_threshold + 1.0f;
        // The offer timer only ticks after min_delay has run out, so both delays are subtracted up
        // front. For example, with rate 80, initial_delay 1 and threshold 10: min_delay is 11 and
        // the timer is 80-1-11=68. A negative value makes an offer due as soon as min_delay ends.
        m_time_until_offer = calculate_next_time_until_offer() - initial_delay - min_delay;

        while (true)
        {
            do
            {
                // Polls taken while paused, while the world is paused or before setup count toward
                // neither countdown.
                yield return new WaitForSeconds(OFFER_POLL_RATE);
            }
            while (IsPaused || Main.IsWorldPaused || !Main.IsWorldSetup); // Skip offers unless the user has initiated a new game.

            min_delay--;
            if (min_delay > 0.0f)
            {
                continue;
            }

            // An active boost that is within the expiring threshold overrides the timer and forces
            // an offer on this poll.
            var expiring_boost = Boosts.Find(x => x.IsActive && x.TimeRemaining <= m_expiring_threshold);
            if (expiring_boost != null)
            {
                // Don't keep polling for the user to buy an offer. Make one immediately.
                m_time_until_offer = 0.0f;
            }

            m_time_until_offer--;
            if (m_time_until_offer > 0.0f)
            {
                continue;
            }

            // Only offers unlocked at the player's current level are considered.
            var available_offers = m_offers.FindAll(x => x.LevelRequirement <= MonoBehaviourSingleton<Player>.Instance.Level);
            if (available_offers.Count == 0)
            {
                m_time_until_offer = calculate_next_time_until_offer();
                continue;
            }

            var active_boosts = Boosts.FindAll(x => x.IsActive);
            var inactive_boosts = Boosts.FindAll(x => !x.IsActive);

            // Restores every candidate's configured Duration, because the expiring branch below
            // may have shortened it on an earlier pass.
            available_offers.ForEach(x => x.reset());

            BoostOffer offer = null;
            if (expiring_boost != null)
            {
                // Find returns null when no offer of that boost type is unlocked at the player's
                // level; no offer is made then.
                offer = available_offers.Find(x => x.BoostType == expiring_boost.BoostType);
                if (offer != null)
                    offer.Duration = get_boost(offer.BoostType).TimeRemaining;
            }
            else if (active_boosts.Count == 0 || active_boosts.Count >= MaxActiveBoosts)
            {
                // With no active boosts, or with all slots full, any unlocked offer can be chosen.
                offer = UtilityHelper.get_random_object<BoostOffer>(available_offers);
            }
            else
            {
                // Adjust the offers we can give based on what boosts are inactive
                var offers = new List<BoostOffer>();
                // An inactive boost without an unlocked offer adds nothing.
                inactive_boosts.ForEach(x => 
                    offers.Add(available_offers.Find(y => x.BoostType == y.BoostType)));
                offers.RemoveAll(x => x == null);

                offer = UtilityHelper.get_random_object<BoostOffer>(offers);
            }

            // With no offer to make, the timer restarts and the loop keeps polling.
            if (offer == null)
            {
                m_time_until_offer = calculate_next_time_until_offer();
                continue;
            }
            
            if (on_boost_offer_available_event != null)
            {
                on_boost_offer_available_event(offer);
            }

            // One offer ends the coroutine; the next one starts only when that offer is accepted
            // or expires.
            break;
        }
    }

    private void on_boost_offer_accepted_listener(BoostOffer offer)
    {
        // StopAllCoroutines stops every coroutine on this component, and the new one starts with
        // no initial delay.
        StopAllCoroutines();
        StartCoroutine(offer_coroutine());
    }

    private void on_boost_offer_expired_listener(BoostOffer offer)
    {
        // The counter is raised before the restart, so this expiry already lengthens the next
        // wait, and the offer's Duration delays the new coroutine.
        m_expired_offers++;
        StopAllCoroutines();
        StartCoroutine(offer_coroutine(offer.Duration));
    }

    private void Awake()
    {
        Instance = this;
    }
}
