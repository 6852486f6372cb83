/*
 * Sells premium currency as an IAP product whose offer ids come from the variant. Variant Three
 * gives CurrencyPremiumVariantThree and the sale id CurrencyPremiumSaleThree.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductIAPCurrencyPremium : ProductIAP
{
	#region Constants

	private const string OFFER_KEY = "CurrencyPremium";

	#endregion

	#region Inspector

	[SerializeField]
	private Variant m_variant;

	public enum Variant
	{
		Invalid,

		One,
		Two,
		Three,
		Four,
		Five,
		Six,
		/// <summary>
		/// Values from 101 up are treated as packs. PackOne names its offer CurrencyPremiumPackOne
		/// and gets an empty sale name, so any new pack needs a value of 101 or more.
		/// </summary>
		PackOne = 101
	}

	#endregion

	#region Properties

	public Variant ProductVariant
	{
		get
		{
			return m_variant;
		}
	}

	#endregion

	#region Object Interface

	public override PlayerResourceType PlayerResourceType
	{
		get
		{
			return PlayerResourceType.CurrencyPremium;
		}
	}

	#endregion

	#region Names

	protected override string OfferName
	{
		get
		{
			bool is_pack = ProductVariant >= Variant.PackOne;
			return string.Format(is_pack ? OFFER_ID_PACK_TEMPLATE : OFFER_ID_TEMPLATE, PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString());
		}
	}

	protected override string SaleName
	{
		get
		{
			bool is_pack = ProductVariant >= Variant.PackOne;
			return is_pack ? string.Empty : string.Format(ProductIAP.OFFER_ID_SALE_TEMPLATE, PlayerResourceType.CurrencyPremium.ToString(), ProductVariant.ToString());
		}
	}

	protected override string OfferKey
	{
		get
		{
			return OFFER_KEY;
		}
	}

	#endregion
}
