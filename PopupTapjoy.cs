/*
 * Decides when to show a sale popup that leads to the Tapjoy redirect, in two steps. check_status
 * sets the static Pending flag once the player level, an active Tapjoy sale and a saved cooldown
 * all allow it. show_if_pending later shows the popup only when no popup or tutorial is active and
 * no screen other than the machines or shop screen is up. Dismissal saves the time that the
 * cooldown is measured from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupTapjoy : PopupBase
{
	public static event Action<PopupBase> on_tapjoy_clicked_event;

	private const string TAPJOY_SALE_POPUP_SAVE_KEY = "PopupTapjoySale::LastDisplayTime";

	public PopupTapjoy()
	{

	}

	public static bool Pending { get; set; }

	public static void check_status()
	{
		if (MonoBehaviourSingleton<Player>.Instance.Level < ABVariables.INTERSTITIALS_UNLOCK_LEVEL.Value)
			return;

		if (!MonoBehaviourSingleton<SaleManager>.Instance.is_sale_active(SaleManager.SaleType.TapjoySale))
			return;

		TimeSpan time_difference = DateTime.Now.Subtract(SaveSystem.get_date(TAPJOY_SALE_POPUP_SAVE_KEY));
		// Example: with a cooldown of 3600 and the last dismissal two hours ago, the difference is
		// 7200 seconds, so Pending is set.
		if (time_difference.TotalSeconds >= ABVariables.TAPJOY_SALE_POPUP_COOLDOWN.Value)
			Pending = true;
	}

	public static bool show_if_pending()
	{
		if (!Pending || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
			return false;

		// Having no active screen is allowed; any active screen other than ScreenMachines or
		// ScreenShop blocks the popup.
		if (MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenMachines>() && !MonoBehaviourSingleton<ScreenManager>.Instance.is_active<ScreenShop>())
			return false;

		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupTapjoy>().show();
		// Cleared only after a successful show, so a blocked attempt stays pending for the next
		// call.
		Pending = false;

		return true;
	}

	public void on_tapjoy_click()
	{
		dismiss();
		GameHelper.LastClickedBeforeOfferwall = TapjoyEntrySource.TapjoySalePopup;

		Dictionary<string, string> additional_parameters = new Dictionary<string, string>();
		additional_parameters["Source"] = TapjoyEntrySource.TapjoySalePopup.ToString();
		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.Tapjoy, WebRedirectSource.FreeCurrencyLimited, additional_parameters);

		if (on_tapjoy_clicked_event != null)
			on_tapjoy_clicked_event(this);
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// Saving the time here restarts the cooldown that check_status compares against.
		SaveSystem.set_date(TAPJOY_SALE_POPUP_SAVE_KEY, DateTime.Now);
	}
}
