/*
 * Starts a chain of boost tutorials for new players. register does nothing if the chain is done,
 * and skips it if it is disabled; otherwise it waits until the player level is loaded. A saved
 * flag, written once from that level, marks players above level 2 as returning, and they skip the
 * first and last tutorials. Others wait to reach level 2 and then for a popup dismissal, or, if
 * already there, for a machine to be set. The tutorial then shows once the UI is free, with saving
 * turned off.
 */
using UnityEngine;

public class TutorialBoosts00 : TutorialBase
{
	private const string RETURNING_USER_SAVE_KEY = "TutorialBoosts::IsReturningUser";
	private const int LEVEL_REACHED_TO_ACTIVATE = 2;

	public TutorialBoosts00()
	{

	}

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts00, TutorialBoosts04>())
			return;

		if (!ABVariables.SHOP_BOOST_TUTORIAL_ENABLED.Value)
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts00>();
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts04>();
			return;
		}

		// Use on_level_loaded_event because we need Player.Level to be accurate.
		if (MonoBehaviourSingleton<Player>.Instance.Level == 0)
			Player.on_level_loaded_event += on_level_loaded_event_listener;
		else
			on_level_loaded_event_listener(MonoBehaviourSingleton<Player>.Instance.Level);
	}

	private static void on_level_loaded_event_listener(int level)
	{
		Player.on_level_loaded_event -= on_level_loaded_event_listener;

		// Existing user prior to the introduction of this tutorial, skip it
		if (!SaveSystem.has_key(RETURNING_USER_SAVE_KEY))
			SaveSystem.set_bool(RETURNING_USER_SAVE_KEY, MonoBehaviourSingleton<Player>.Instance.Level > LEVEL_REACHED_TO_ACTIVATE);

		if (SaveSystem.get_bool(RETURNING_USER_SAVE_KEY))
		{
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts00>();
			MonoBehaviourSingleton<TutorialManager>.Instance.skip_tutorial<TutorialBoosts04>();
		}
		else
			register_level_based_listeners(level);
	}

	private static void register_level_based_listeners(int level)
	{
		// Level 0 or 1 waits for the level-up to 2; level 2 or more waits for the next machine to
		// be set.
		if (level < LEVEL_REACHED_TO_ACTIVATE)
			Player.on_level_increased_event += on_level_increased_listener;
		else
			MachineManager.on_machine_set_event += on_machine_set_listener;
	}

	protected override void on_dismiss_start()
	{
		// Opens the shop on the boosts display as this tutorial closes; TutorialBoosts03 later
		// dismisses that shop.
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().show(ShopDisplay.Boosts);
		base.on_dismiss_start();
	}

	private static void on_level_increased_listener(int level)
	{
		if (level != LEVEL_REACHED_TO_ACTIVATE)
			return;

		Player.on_level_increased_event -= on_level_increased_listener;
		PopupBase.on_popup_dismiss_event += on_popup_dismiss_listener;
	}

	private static void on_machine_set_listener(MachineType current)
	{
		unsubscribe_and_show();
	}

	private static void on_popup_dismiss_listener(PopupBase popup)
	{
		unsubscribe_and_show();
	}

	private static void unsubscribe_and_show()
	{
		// This is done to make sure that other listeners (rate/share, for example) don't show before the tutorial
		if (is_ui_busy(false))
			return;

		// Reached only when the UI is free; a busy UI leaves the handlers in place so the next
		// event retries. Removing a handler that was never added has no effect.
		Player.on_level_increased_event -= on_level_increased_listener;
		PopupBase.on_popup_dismiss_event -= on_popup_dismiss_listener;
		MachineManager.on_machine_set_event -= on_machine_set_listener;

		// Disable Saving to avoid saving between tutorials
		Main.IsSavingEnabled = false;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts00>();
	}
}
