/*
 * Sends the player from the machine screen to the Tapjoy offer wall through
 * PopupManager.web_redirect, tagging the source. On return, any positive points are granted as
 * limited currency with a flyoff.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetOfferWall : UIBase
{
	public WidgetOfferWall()
	{

	}

	public void on_free_currency_limited_click()
	{
		// Set before the redirect so the returned result is attributed to the machine screen.
		GameHelper.LastClickedBeforeOfferwall = TapjoyEntrySource.MachineScreen;
		Dictionary<string, string> additional_parameters = new Dictionary<string, string>();
		additional_parameters["Source"] = TapjoyEntrySource.MachineScreen.ToString();
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited, additional_parameters);
	}

	/// <summary>
	/// Only positive points are granted; returns whether a reward was given.
	/// </summary>
	public override bool on_web_redirect_complete(int points = 0)
	{
		if (points > 0)
		{
			MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyLimited, points, PlayerResourceSource.AdOfferWall);
			MonoBehaviourSingleton<FlyoffManager>.Instance.show_resource_flyoffs<FlyoffScreenCurrencyLimited>(points, 0f, transform, true);
			return true;
		}

		return false;
	}
}
