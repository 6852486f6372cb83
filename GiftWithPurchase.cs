/*
 * Holds a bundle of resource amounts and boosts attached next to a product. ProductBase collects
 * these bundles with GetComponents and grants them on purchase through activate, and appraise puts
 * a price on the bundle when a product is valued.
 */
using UnityEngine;

public class GiftWithPurchase : MonoBehaviour
{
	#region Inspector

	[SerializeField]
	private PlayerResourceChangeData[] m_resources;
	[SerializeField]
	private BoostType[] m_boosts;

	#endregion

	#region Properties

	public int NumCurrencyLimited
	{
		get
		{
			return GameHelper.total_change_amount(m_resources, PlayerResourceType.CurrencyLimited);
		}
	}
	public int NumCurrencyPrimary
	{
		get
		{
			return GameHelper.total_change_amount(m_resources, PlayerResourceType.CurrencyPrimary);
		}
	}
	public int NumBoosts
	{
		get
		{
			return System.Array.FindAll(m_boosts, x => x != BoostType.Invalid).Length;
		}
	}

	#endregion

	#region Functions

	public float appraise()
	{
		float total = 0;
		float limited_price = ProductManager.Instance.calculate_price_per_currency_limited();
		float premium_price = ProductManager.Instance.calculate_price_per_currency_premium();

		// Only limited and premium currency add to the value; any other resource type, such as
		// primary currency, adds nothing. For example, 100 limited at 0.01 per unit adds 1.
		foreach (PlayerResourceChangeData resource in m_resources)
		{
			if (resource.ResourceType == PlayerResourceType.CurrencyLimited)
				total += resource.ChangeAmount * limited_price;
			else if (resource.ResourceType == PlayerResourceType.CurrencyPremium)
				total += resource.ChangeAmount * premium_price;
		}

		// Each boost is valued at its shop price in premium currency times the price per premium
		// unit.
		foreach (BoostType boost in m_boosts)
		{
			total += ProductManager.Instance.get_product(boost, PlayerResourceType.CurrencyPremium).Price.ChangeAmount * premium_price;
		}

		return total;
	}

	public void activate()
	{
		foreach (PlayerResourceChangeData resource in m_resources)
			PlayerResourceManager.Instance.add_amount(resource, PlayerResourceSource.IAP);

		foreach (BoostType boost in m_boosts)
			BoostManager.Instance.get_boost(boost).activate(BoostActivationType.Shop);
	}

	#endregion
}
