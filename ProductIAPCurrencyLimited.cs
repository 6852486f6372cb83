/*
 * Sells limited currency as an IAP product in one of six variants. Offer ids are CurrencyLimited
 * plus the variant, so variant Two gives CurrencyLimitedVariantTwo and the sale id
 * CurrencyLimitedSaleTwo.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductIAPCurrencyLimited : ProductIAP
{
	#region Constants

	private const string OFFER_KEY = "CurrencyLimited";

	#endregion

	#region Inspector

	[SerializeField]
	private Variant m_variant;
	[SerializeField]
	private int m_collection_base_amount;
	[SerializeField]
	private int m_round_multiple;

	public enum Variant
	{
		Invalid,

		One,
		Two,
		Three,
		Four,
		Five,
		Six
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
			return PlayerResourceType.CurrencyLimited;
		}
	}

	#endregion

	#region Names

	protected override string OfferName
	{
		get
		{
			return string.Format(OFFER_ID_TEMPLATE, PlayerResourceType.CurrencyLimited.ToString(), ProductVariant.ToString());
		}
	}

	protected override string SaleName
	{
		get
		{
			return string.Format(OFFER_ID_SALE_TEMPLATE, PlayerResourceType.CurrencyLimited.ToString(), ProductVariant.ToString());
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

	#region Access

	public override int Amount
	{
		get
		{
			float bonus_value = BonusManager.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenAmount);
			float multiplier = ProductManager.Instance.get_limited_currency_amount_multiplier(ProductVariant);
			// Ignores the store's consumable info. The base amount is multiplied by one plus the
			// regen bonus scaled by ABVariables.CURRENCY_LIMITED_SHOP_BONUS_MODIFIER, then by the
			// variant multiplier. For example, base 100, bonus 0.5, modifier 1 and multiplier 2
			// give 300 before MathHelper.round_to_multiple applies m_round_multiple.
			return MathHelper.round_to_multiple(m_collection_base_amount * (1 + bonus_value * ABVariables.CURRENCY_LIMITED_SHOP_BONUS_MODIFIER.Value) * multiplier, m_round_multiple);
		}
	}

	#endregion
}
