/*
 * Offer action holding a fixed positive amount of premium currency, which is granted on purchase.
 */
using UnityEngine;

[IAPOfferActionName("CurrencyPremium")]
public class IAPOfferActionCurrencyPremium : IAPOfferActionConsumable
{
    [SerializeField] private int m_amount;

    public override bool initialize(string val)
    {
        int value = 0;
        // Zero and negative values such as "-5" are rejected, just like non-numbers.
        if (!int.TryParse(val, out value) || value <= 0)
        {
            Debug.LogWarning(name + " was given an invalid value: " + val);
            return false;
        }

        m_amount = value;

        return true;
    }

    public override void unlock_from_purchase()
    {
        // This guards the case where initialize never succeeded and the amount is still 0.
        if (m_amount <= 0)
        {
            return;
        }

        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, m_amount, PlayerResourceSource.IAP);
    }

    public override int get_num_consumables()
    {
        return m_amount;
    }
}
