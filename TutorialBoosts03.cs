/*
 * Fourth boost tutorial, shown when TutorialBoosts02 is dismissed; closing it also dismisses the
 * shop screen that TutorialBoosts00 opened.
 */
using UnityEngine;

public class TutorialBoosts03 : TutorialBase
{
	public TutorialBoosts03()
	{

	}

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts03, TutorialBoosts04>())
			return;

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}
	
	protected override void on_dismiss_start()
	{
		MonoBehaviourSingleton<ScreenManager>.Instance.get<ScreenShop>().dismiss();
		base.on_dismiss_start();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial.GetType() != typeof(TutorialBoosts02))
			return;

		// Removed before showing, so each registration shows this tutorial at most once.
		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts03>();
	}
}
