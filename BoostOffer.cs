/*
 * A serializable offer of one boost type, with a utility score, a level requirement and a
 * duration. Viewing or accepting lowers the utility by a step, never below a minimum, and the
 * utility is saved under a key per boost type. accept finalizes the product purchase and passes
 * the purchase event on as the accepted event, while view and expire raise their own static
 * events.
 */
using System;
using UnityEngine;

[Serializable]
public class BoostOffer : IUtilityObject
{
    const string OFFER_SAVE_KEY = "BoostManager::Offer";

    [SerializeField]
    private BoostType m_boost_type;
    public BoostType BoostType
    {
        get { return m_boost_type; }
    }

    [SerializeField]
    private float m_utility;
    float IUtilityObject.Utility
    {
        get { return m_utility; }
    }

    [SerializeField]
    private float m_utility_min;
    [SerializeField]
    private float m_utility_step_accept;
    [SerializeField]
    private float m_utility_step_view;

    public float Duration { get; set; }
    [SerializeField]
    private float m_duration;

    [SerializeField]
    private int m_level_requirement;
    public int LevelRequirement
    {
        get { return m_level_requirement; }
    }

    private ProductStandardBoost m_product;
    public ProductStandardBoost Product
    {
        get
        {
            if (m_product == null)
            {
                // Fetched once from ProductManager, priced in premium currency, then cached for
                // later reads.
                m_product = ProductManager.Instance.get_product(m_boost_type, PlayerResourceType.CurrencyPremium);
            }
            return m_product;
        }
    }

    public static event Action<BoostOffer> on_boost_offer_accepted_event;
    public static event Action<BoostOffer> on_boost_offer_expired_event;
    public static event Action<BoostOffer> on_boost_offer_viewed_event;

    public void accept()
    {
        // The listener is attached only for the duration of finalize_purchase, so the accepted
        // event fires only if the purchase event is raised during that call. Removing a new
        // delegate works because delegates with the same method and target compare equal.
        ProductStandardBoost.on_boost_purchased_event += new Action<ProductStandardBoost>(on_boost_purchased_listener);

        // For example, with utility 5, step 2 and minimum 1, repeated accepts give 3, then 1, then
        // stay at 1.
        m_utility = Math.Max(m_utility_min, m_utility - m_utility_step_accept);
        Product.finalize_purchase();

        ProductStandardBoost.on_boost_purchased_event -= new Action<ProductStandardBoost>(on_boost_purchased_listener);
    }

    public void expire()
    {
        if (on_boost_offer_expired_event != null)
        {
            on_boost_offer_expired_event(this);
        }
    }

    public void view()
    {
        m_utility = Math.Max(m_utility_min, m_utility - m_utility_step_view);
        if (on_boost_offer_viewed_event != null)
        {
            on_boost_offer_viewed_event(this);
        }
    }

    public void reset()
    {
        // Restores the configured duration; BoostManager may shorten it afterwards for an expiring
        // boost.
        Duration = m_duration;
    }

    public void save()
    {
        // The int value of the boost type is appended to the key, so each type has its own entry.
        SaveSystem.set_float(OFFER_SAVE_KEY + (int)m_boost_type, m_utility);
    }

    public void load()
    {
        // When nothing is saved, the current utility is kept as the default.
        m_utility = SaveSystem.get_float(OFFER_SAVE_KEY + (int)m_boost_type, m_utility);
    }

    private void on_boost_purchased_listener(ProductStandardBoost product)
    {
        if (on_boost_offer_accepted_event != null)
        {
            on_boost_offer_accepted_event(this);
        }
    }
}
