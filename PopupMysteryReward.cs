/*
 * Shows a mystery-reward capsule from a pending loot event. A box flies along a bezier path from
 * the loot's screen position to a reward icon, then the reward is revealed and input is enabled.
 * Requesting the reward dismisses the popup and starts a video redirect with this popup as
 * requester, which grants the reward when points come back. Declining, or navigating back,
 * declines the capsule.
 */
using System;
using UnityEngine;

public class PopupMysteryReward : PopupBase
{
	// Event
	public static event Action<RewardBase> on_mystery_reward_requested_event;

	public static event Action<RewardBase> on_mystery_reward_declined_event;
	
	// Member
	[SerializeField] private ParticleSystem[] m_particle_systems_box;
	[SerializeField] private Choreography m_choreography_box = null;
	
	[SerializeField] private Transform m_widget_reward_attach;
	
	[SerializeField] private UISprite m_silhouette;
	[SerializeField] private UILabel m_label_reward;
	
	// Member: Private
	private WidgetRewardIcon m_widget_reward_icon;
	
	private LootCapsuleMysteryReward m_capsule;
	private LootEventData m_loot_event_data = new LootEventData();

	// Property: Public
	public RewardBase Reward
	{
		get
		{
			// Returns null when there is no capsule or it holds no rewards. Otherwise it returns
			// the first reward.
			if (m_capsule == null || m_capsule.Rewards.Count == 0)
			{
				return null;
			}
			return m_capsule.Rewards[0];
		}
	}
	
	// Property: Public
	public static LootEventData PendingLootEventData { get; set; }

	// Method: Public
	public static bool show_if_pending()
	{
		// A default LootEventData means nothing is pending. Active screens do not block this
		// popup; only popups and tutorials do.
		if (PendingLootEventData.Equals(new LootEventData()) || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMysteryReward>().show();
		// The pending data is reset only after show() returns.
		PendingLootEventData = new LootEventData();
		return true;
	}
	
	public override bool on_web_redirect_complete(int points)
	{
		// Returning false sends the result back to PopupManager's own processing.
		if (points <= 0 || Reward == null)
		{
			return false;
		}
		// The listener is attached only around activate(), so each resource change made by this
		// reward becomes resource-offer options with its delta.
		PlayerResource.on_resource_changed_event += on_player_resource_changed_listener;
		Reward.activate();
		PlayerResource.on_resource_changed_event -= on_player_resource_changed_listener;
		return true;
	}
	
	public void on_request_click()
	{
		// Dismissing first leaves the redirect's own dismiss_all nothing to close for this popup.
		// Reward stays readable because m_capsule is not cleared here.
		dismiss();

		MonoBehaviourSingleton<PopupManager>.Instance.web_redirect(this, WebRedirectDestination.VideoProvider, WebRedirectSource.CapsuleMysteryReward);

		if (on_mystery_reward_requested_event != null)
		{
			on_mystery_reward_requested_event(Reward);
		}
	}
	
	public void on_decline_click()
	{
		// The event fires before the decline so listeners still see the capsule's reward.
		if (on_mystery_reward_declined_event != null)
		{
			on_mystery_reward_declined_event(Reward);
		}

		m_capsule.decline();
		m_capsule = null;
		dismiss();
	}
	
	// Method: Protected
	protected override void on_show_start()
	{
		base.on_show_start();
		disable_input(this);
		// Copies the pending loot data. Loot that is not a mystery capsule dismisses the popup at
		// once.
		m_loot_event_data = PendingLootEventData;
		m_capsule = m_loot_event_data.loot as LootCapsuleMysteryReward;
		if (m_capsule == null)
		{
			dismiss();
			return;
		}
		if (m_widget_reward_icon == null)
		{
			m_widget_reward_icon = UIPrefabReferences.instantiate<WidgetRewardIcon>(m_widget_reward_attach);
		}
		m_widget_reward_icon.popuplate(new WidgetRewardIcon.Options
		{
			reward = Reward,
			verbose = true,
			label = m_label_reward
		});
		hide_reward();
		// The choreography waits for the show tweens, and input stays disabled until it finishes.
		GameHelper.wait_to_call(this, delegate
		{
			play_choreography();
		}, UIHelper.get_tween_duration(m_show_tweens));
	}
	
	public override bool navigate_backwards()
	{
		// Backing out counts as a decline only when the base navigation succeeds.
		if (base.navigate_backwards())
		{
			on_decline_click();
			return true;
		}
		return false;
	}
	
	// Method: Private
	private void hide_reward()
	{
		NGUITools.SetActive(m_silhouette, true);
		NGUITools.SetActive(m_label_reward, false);
		NGUITools.SetActive(m_widget_reward_icon, false);
	}
	
	private void reveal_reward()
	{
		NGUITools.SetActive(m_silhouette, false);
		NGUITools.SetActive(m_label_reward, true);
		NGUITools.SetActive(m_widget_reward_icon, true);
	}
	
	private void on_flyoffs_complete()
	{
		m_capsule = null;
		dismiss();
	}
	
	private void play_choreography()
	{
		// The path end follows the icon's transform, so the box lands where the icon is even if
		// the icon moves.
		BezierPath.Options path_options = new BezierPath.Options
		{
			start = m_loot_event_data.screen_position,
			end = m_widget_reward_icon.transform,
			end_moves = true
		};
		path_options.on_finished_event += on_choreography_finished_listener;
		m_choreography_box.play(new Choreography.Options
		{
			bezier_options = path_options
		});
	}

	#region Listeners
	
	private void on_choreography_finished_listener()
	{
		reveal_reward();
		NGUITools.SetActive(m_choreography_box, false);
		// Only the first box particle system is moved onto the icon before all of them play.
		m_particle_systems_box[0].transform.position = m_widget_reward_icon.transform.position;
		UIHelper.play_particles(m_particle_systems_box);
		enable_input(this);
	}
	
	private void on_player_resource_changed_listener(PlayerResourceType resource_type, int amount, int delta, PlayerResourceSource source)
	{
		PopupPlayerResourceOffer.PendingOptions = new PopupPlayerResourceOffer.Options
		{
			success = true,
			resource_type = resource_type,
			amount = delta
		};
	}
	
	#endregion
}
