/*
 * Second boost tutorial. register adds a one-time listener that shows it when TutorialBoosts00 is
 * dismissed, unless it or TutorialBoosts04 was already completed. It fills its description with
 * the magnet claw boost's gem price. Collecting grants that many gems, plays the fly-off, and
 * dismisses after the wait that the fly-off returns.
 */
using UnityEngine;

public class TutorialBoosts01 : TutorialBase
{
	[SerializeField] private UILabel m_description;
	[SerializeField] private GameObject m_okay_button;
	[SerializeField] private Transform m_flyoff_location;

	public TutorialBoosts01()
	{

	}

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts01, TutorialBoosts04>())
			return;

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	public void on_collect_click()
	{
		// Hidden first so the reward cannot be collected a second time while the fly-off plays.
		m_okay_button.SetActive(false);
		ProductStandardBoost magnet_product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// A missing product grants 0 gems.
		int tutorial_reward = (magnet_product != null) ? magnet_product.Price.ChangeAmount : 0;

		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, tutorial_reward, PlayerResourceSource.Tutorial);
		float wait_duration = MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, tutorial_reward, 0f, m_flyoff_location);
		GameHelper.wait_to_call(this, dismiss, wait_duration);
	}

	protected override void on_show_start()
	{
		base.on_show_start();

		ProductStandardBoost magnet_product = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// The label's existing text serves as the format string; example: a price of 1500 fills
		// {0} as 1,500 under N0 in an English culture.
		m_description.text = string.Format(m_description.text, magnet_product == null ? "0" : magnet_product.Price.ChangeAmount.ToString("N0"));
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial.GetType() != typeof(TutorialBoosts00))
			return;

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts01>();
	}
}
