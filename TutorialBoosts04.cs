/*
 * Last boost tutorial, shown after TutorialBoosts03 is dismissed. It fills its description with
 * the magnet claw boost duration and re-enables the saving that TutorialBoosts00 turned off.
 */
using UnityEngine;

public class TutorialBoosts04 : TutorialBase
{
	[SerializeField] private UILabel m_description;

	public TutorialBoosts04()
	{

	}

	public static void register()
	{
		// Only its own completion is checked, since the other boost tutorials test against it as
		// the end of the chain.
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts04>())
			return;

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw);
		// A missing boost shows 0.
		m_description.text = string.Format(m_description.text, boost == null ? 0 : boost.ActivationDurationIAP);
	}

	protected override void on_dismiss_start()
	{
		Main.IsSavingEnabled = true;
		base.on_dismiss_start();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial.GetType() != typeof(TutorialBoosts03))
			return;

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts04>();
	}
}
