/*
 * Third boost tutorial, shown when TutorialBoosts01 is dismissed. While shown, it displays the
 * magnet claw boost's duration in minutes and its gem price and listens for purchases. Its
 * purchase button buys that product, and the first boost purchase unsubscribes the listener and
 * dismisses the tutorial.
 */
using UnityEngine;

public class TutorialBoosts02 : TutorialBase
{
	[SerializeField] private UILabel m_label_duration;
	[SerializeField] private UILabel m_label_cost;

	public TutorialBoosts02()
	{

	}

	public static void register()
	{
		if (MonoBehaviourSingleton<TutorialManager>.Instance.has_completed_tutorial<TutorialBoosts02, TutorialBoosts04>())
			return;

		TutorialBase.on_tutorial_dismiss_event += on_tutorial_dismiss_listener;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		ProductBase.on_purchased_event += on_product_purchased_listener;

		Boost boost = MonoBehaviourSingleton<BoostManager>.Instance.get_boost(BoostType.MagnetClaw);
		float minutes = boost.ActivationDurationIAP / 60;
		// Values above 1 take the plural; for example, 300 seconds shows 5 Minutes.
		m_label_duration.text = string.Format(minutes > 1 ? "{0} Minutes" : "{0} Minute", minutes.ToString("N0"));

		ProductStandardBoost product_boost_max = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		// Without the product, the cost label keeps its existing text.
		if (product_boost_max != null)
		{
			string cost = product_boost_max.Price.ChangeAmount.ToString("N0");
			m_label_cost.text = cost;
		}
	}

	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		// Also removed here so the handler does not outlive the tutorial when it closes without a
		// purchase.
		ProductBase.on_purchased_event -= on_product_purchased_listener;
	}

	public void on_purchase_click()
	{
		ProductStandardBoost product_boost_full_charge = MonoBehaviourSingleton<ProductManager>.Instance.get_product(BoostType.MagnetClaw, PlayerResourceType.CurrencyPremium);
		product_boost_full_charge.finalize_purchase();
	}

	private void on_product_purchased_listener(ProductBase product)
	{
		// Any standard boost product counts, not only the magnet claw.
		if (!(product is ProductStandardBoost))
			return;

		ProductBase.on_purchased_event -= on_product_purchased_listener;
		dismiss();
	}

	private static void on_tutorial_dismiss_listener(TutorialBase tutorial)
	{
		if (tutorial.GetType() != typeof(TutorialBoosts01))
			return;

		TutorialBase.on_tutorial_dismiss_event -= on_tutorial_dismiss_listener;
		MonoBehaviourSingleton<TutorialManager>.Instance.show_tutorial<TutorialBoosts02>();
	}
}
