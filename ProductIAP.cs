/*
 * Links a shop product to a store offer that the subclass names through OfferName and SaleName;
 * IAPHelper looks the offer up again on every access. Calling finalize_purchase only starts the
 * store purchase. The base bookkeeping and gift grants run later, when IAPHelper reports a
 * successful purchase of this product's offer, and that report reaches the product only after
 * on_setup has subscribed it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class ProductIAP : ProductBase
{
	#region Constants

	protected const string OFFER_ID_TEMPLATE = "{0}Variant{1}";
	protected const string OFFER_ID_PACK_TEMPLATE = "{0}{1}";
	protected const string OFFER_ID_SALE_TEMPLATE = "{0}Sale{1}";

	protected abstract string OfferKey { get; }

	#endregion

	#region Names

	protected abstract string OfferName { get; }
	protected abstract string SaleName { get; }

	#endregion

	#region Properties

	public string DisplayPrice
	{
		get
		{
			return Offer.Price;
		}
	}

	public IAPOffer Offer
	{
		get
		{
			return IAPHelper.get_offer(OfferName, SaleName);
		}
	}

	public override bool IsOnSale
	{
		get
		{
			return IAPHelper.is_on_sale(OfferName, SaleName);
		}
	}

	public virtual int Amount
	{
		get
		{
			if (Offer == null)
				return 0;
			Dictionary<string, int> info = Offer.consumable_info;
			int amount = 0;
			// With no offer the amount is 0, but an offer whose consumable info lacks OfferKey
			// gives -1.
			if (!info.TryGetValue(OfferKey, out amount))
				return -1;
			return amount;
		}
	}

	public virtual float Appraisal
	{
		get
		{
			// Values the currency at the shop's price per unit of this product's resource type,
			// then adds the appraisal of each gift.
			float total = Amount * ProductManager.Instance.calculate_price_per_currency(PlayerResourceType);
			foreach (GiftWithPurchase gift in Gifts)
			{
				total += gift.appraise();
			}
			return total;
		}
	}

	public virtual PlayerResourceType PlayerResourceType
	{
		get
		{
			return PlayerResourceType.Invalid;
		}
	}

	#endregion

	#region Object Interface

	public override void on_setup()
	{
		base.on_setup();
		IAPHelper.on_purchase_successful_event += on_purchase_successful_listener;
	}

	#endregion

	#region Override

	public override void finalize_purchase()
	{
		Offer.purchase(null);
	}

	#endregion

	#region Functions

	// Extra share of currency the sale offer gives over the regular offer
	public float get_percent_free()
	{
		if (!IsOnSale)
			return 0f;

		IAPOffer sale_offer = IAPHelper.get_offer(SaleName, null);
		if (sale_offer == null)
			return 0f;

		IAPOffer regular_offer = IAPHelper.get_offer(OfferName, null);
		if (regular_offer == null)
			return 0f;

		int sale_amount = 0;
		Dictionary<string, int> info = sale_offer.consumable_info;
		if (!info.TryGetValue(OfferKey, out sale_amount))
			return 0f;

		int regular_amount = 0;
		info = regular_offer.consumable_info;
		if (!info.TryGetValue(OfferKey, out regular_amount))
			return 0f;

		// For example, a sale amount of 120 against a regular 100 gives (120 - 100) / 100 = 0.2.
		// Any missing offer or key returns 0 before this point.
		return (float)(sale_amount - regular_amount) / regular_amount;
	}

	#endregion

	#region Callbacks

	private void on_purchase_successful_listener(IAPOffer offer)
	{
		// Purchases of offers that belong to other products are ignored.
		if (offer != Offer) return;
		on_purchase_successful();
	}

	protected virtual void on_purchase_successful()
	{
		base.finalize_purchase();
	}

	#endregion
}
