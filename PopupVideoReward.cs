/*
 * Grants a gem reward after a rewarded redirect. The amount comes from a fixed list of starter
 * values, indexed by how many rewards were already given, and then from a random range.
 * on_web_redirect_complete picks the amount and shows the popup. Showing starts a timed effect
 * that reveals the amount and then credits it. Crediting increments a saved counter and resets the
 * static amount to -1, so the next reward gets a new one. Closing is refused while a reward is
 * still pending.
 */
using System.Collections;
using UnityEngine;

public class PopupVideoReward : PopupBase
{
	private const string REWARD_TEXT = "You won {0} Gems!";
	private const string TIMES_REWARDED_SAVE_KEY = "PopupVideoReward::TimesAwarded";
	private const float REWARD_RANDOMIZER_TIME = 1.0f;

	private static int[] s_starting_reward_amounts = null;
	/// <summary>
	/// -1 means no amount has been chosen yet; on_web_redirect_complete checks for it and
	/// activate_reward restores it.
	/// </summary>
	private static int s_current_reward_amount = -1;

	[SerializeField] private Transform m_flyoff_origin_currency_premium;
	[SerializeField] private UILabel m_reward_label;
	[SerializeField] private GameObject m_reward_randomizer;

	private bool m_reward_pending = false;

	public PopupVideoReward()
	{

	}

	public static bool IsCurrentRewardStarter
	{
		get
		{
			int time_rewarded = SaveSystem.get_int(TIMES_REWARDED_SAVE_KEY, 0);
			if (s_starting_reward_amounts == null)
				s_starting_reward_amounts = ABVariables.VIDEO_RANDOM_INITIAL_REWARDS.Value;

			// Example: with three starter values, rewards 0 to 2 use the list and the fourth
			// reward onward uses the random range.
			return time_rewarded < s_starting_reward_amounts.Length;
		}
	}

	public static int CurrentRewardAmount
	{
		get
		{
			return s_current_reward_amount;
		}
	}

	public static void generate_new_reward_amount()
	{
		// Reading IsCurrentRewardStarter first also loads s_starting_reward_amounts, which the
		// index on the next line needs.
		if (IsCurrentRewardStarter)
			s_current_reward_amount = s_starting_reward_amounts[SaveSystem.get_int(TIMES_REWARDED_SAVE_KEY, 0)];
		else if (ABVariables.VIDEO_RANDOM_REWARD_MAX.Value > ABVariables.VIDEO_RANDOM_REWARD_MIN.Value)
			s_current_reward_amount = Random.Range(ABVariables.VIDEO_RANDOM_REWARD_MIN.Value, ABVariables.VIDEO_RANDOM_REWARD_MAX.Value);
		else
			s_current_reward_amount = ABVariables.VIDEO_RANDOM_REWARD_MIN.Value;
	}

	public override bool on_web_redirect_complete(int points)
	{
		// Zero or negative points gives no reward, and the popup is not shown.
		if (points <= 0)
			return false;

		if (s_current_reward_amount == -1)
			generate_new_reward_amount();

		m_reward_pending = true;

		m_reward_label.text = s_current_reward_amount.ToString();
		show();

		return true;
	}

	protected override void on_show_start()
	{
		base.on_show_start();
		StartCoroutine(randomizer_effect());
	}

	public void on_dismiss_click()
	{
		// Ignored until activate_reward clears the flag, so the popup cannot close before the gems
		// are credited.
		if (m_reward_pending)
			return;

		dismiss();
		// Hides the amount and restores the randomizer so the next show starts from the hidden
		// state.
		NGUITools.SetActive(m_reward_label, false);
		NGUITools.SetActive(m_reward_randomizer, true);
	}

	public override bool navigate_backwards()
	{
		if (!m_reward_pending && base.navigate_backwards())
		{
			on_dismiss_click();
			return true;
		}
		return false;
	}

	private IEnumerator randomizer_effect()
	{
		yield return new WaitForSeconds(REWARD_RANDOMIZER_TIME);
		NGUITools.SetActive(m_reward_label, true);
		NGUITools.SetActive(m_reward_randomizer, false);
		yield return new WaitForSeconds(0.2f);
		activate_reward();
	}

	private void activate_reward()
	{
		MonoBehaviourSingleton<PlayerResourceManager>.Instance.add_amount(PlayerResourceType.CurrencyPremium, s_current_reward_amount, PlayerResourceSource.AdVideoNonGamification);

		MonoBehaviourSingleton<FlyoffManager>.Instance.show_popup_resource_flyoffs(this, PlayerResourceType.CurrencyPremium, s_current_reward_amount, 0f, m_flyoff_origin_currency_premium);

		// Increment Times Rewarded
		int time_rewarded = SaveSystem.get_int(TIMES_REWARDED_SAVE_KEY, 0);
		SaveSystem.set_int(TIMES_REWARDED_SAVE_KEY, time_rewarded + 1);

		// Reset Status
		m_reward_pending = false;
		s_current_reward_amount = -1;
	}
}
