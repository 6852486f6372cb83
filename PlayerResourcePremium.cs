/*
 * The premium currency's starting amount comes from an A/B variable, set before base setup runs.
 */
using UnityEngine;

public class PlayerResourcePremium : PlayerResource
{
	public override void on_setup()
	{
		m_starting_amount = ABVariables.CURRENCY_PREMIUM_STARTING_AMOUNT.Value;

		base.on_setup();
	}
}
