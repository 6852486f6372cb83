/*
 * Offer action that reads an integer variant of the limited-currency product. On purchase, it
 * grants that product's amount of limited currency to the player.
 */
using UnityEngine;

[IAPOfferActionName("CurrencyLimited")]
public class IAPOfferActionCurrencyLimited : IAPOfferActionConsumable
{
    [SerializeField] private ProductIAPCurrencyLimited.Variant m_variant;

    public override bool initialize(string val)
    {
        int enum_val = 0;
        if (!int.TryParse(val, out enum_val))
        {
            Debug.LogWarning(name + " was given an invalid value: " + val);
            return false;
        }

        // Any parsed integer is cast without a range check. Only the Invalid value is rejected
        // below.
        m_variant = (ProductIAPCurrencyLimited.Variant)enum_val;

        // For example, "abc" fails parsing and returns false, and a value equal to Invalid also
        // returns false.
        return m_variant != ProductIAPCurrencyLimited.Variant.Invalid;
    }

    public override void unlock_from_purchase()
    {
        MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyLimited, get_num_consumables(), PlayerResourceSource.IAP);
    }

    public override int get_num_consumables()
    {
        // The amount is looked up on each call. A missing product yields 0, so the purchase grants
        // nothing.
        ProductIAPCurrencyLimited product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(m_variant);
        if (product == null)
        {
            return 0;
        }

        return product.Amount;
    }
}
