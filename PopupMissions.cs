/*
 * Shows the mission list and collects completed mission rewards one at a time, refreshing widgets
 * as progress changes. The show check turns on Pending whenever any slot holds a finished mission.
 * While showing, each repopulation binds widgets to mission slots, waits for animations to settle,
 * and collects the reward of the earliest completed widget. Reward and progress events trigger
 * further repopulations, which run one after another behind the m_repopulating flag. Music is
 * ducked while the popup is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupMissions : PopupBase
{
	// Property: Public
	public static bool Pending { get; set; }
	
	// Method: Public
	public static bool show_if_pending()
	{
		// A slot whose objective progress equals 1 sets Pending even when no completion event was
		// recorded.
		if (MonoBehaviourSingleton<MissionManager>.Instance.Slots.Find(delegate (MissionSlot x)
		{
			return x.Mission != null && x.Mission.Objective.Progress == 1f;
		}) != null)
		{
			Pending = true;
		}
		if (!Pending || MonoBehaviourSingleton<ScreenManager>.Instance.is_any_active() || MonoBehaviourSingleton<PopupManager>.Instance.is_any_active() || MonoBehaviourSingleton<TutorialManager>.Instance.is_any_active())
		{
			return false;
		}
		// Mission toast animation, the prize-line completion choreography, or a world not yet set
		// up also blocks the show. Pending stays set for the next attempt.
		if (UIManager.Toaster.IsMissionProgressAnimating || UIManager.Toaster.ToastPrizeLine.IsCompleteChoreographyActive || !Main.IsWorldSetup)
		{
			return false;
		}
		MonoBehaviourSingleton<PopupManager>.Instance.get<PopupMissions>().show();
		Pending = false;
		return true;
	}
	
	// Member: Private
	private WidgetMission[] m_widgets;
	
	/// <summary>
	/// True while a repopulate_coroutine is running. Later coroutines wait on it, so repopulations
	/// never overlap.
	/// </summary>
	private bool m_repopulating;
	
	/// <summary>
	/// When set, the next widget dismissal closes the popup instead of refreshing that widget.
	/// </summary>
	private bool m_pending_dismiss;
	
	private const int CLEAN_FRAME_COUNT = 5;

	// Method: Protected
	protected override void on_show_start()
	{
		base.on_show_start();
		if (m_widgets == null)
		{
			// Widgets are found and hidden only on the first show. Later shows reuse the same
			// array.
			m_widgets = SortingHelper.get_sorted_component_list<WidgetMission>(this);
			NGUITools.SetActive(m_widgets, false);
		}
		m_pending_dismiss = false;
		m_repopulating = false;
		// Delays population by the show tween duration so widgets fill after the popup has
		// animated in.
		StartCoroutine(repopulate_coroutine(UIHelper.get_tween_duration(m_show_tweens)));
		MonoBehaviourSingleton<SoundManager>.Instance.duck_music(0f);
	}
	
	protected override void on_dismiss_start()
	{
		base.on_dismiss_start();
		m_pending_dismiss = false;
		Pending = false;
		MonoBehaviourSingleton<SoundManager>.Instance.lift_music(0f);
	}
	
	protected override void setup_listeners()
	{
		base.setup_listeners();
		Mission.on_mission_rewards_consumed_event += on_mission_rewards_consumed_listener;
		ObjectiveBase.on_objective_progress_change_event += on_objective_progress_change_listener;
		WidgetMission.on_widget_mission_dismiss_event += on_widget_mission_dismiss_listener;
	}
	
	// Method: Private
	private void populate_widgets(List<MissionSlot> slots, float delay)
	{
		// Slots with no free widget are skipped, because get_widget returns null when every widget
		// is bound to another slot.
		foreach (MissionSlot mission_slot in slots)
		{
			WidgetMission widget = get_widget(mission_slot);
			if (widget != null)
			{
				widget.populate(mission_slot, delay);
			}
		}
	}
	
	private WidgetMission get_widget(MissionSlot mission_slot)
	{
		// A widget already bound to this slot wins. Otherwise the first unbound widget is used.
		for (int i = 0; i < m_widgets.Length; ++i)
		{
			if (m_widgets[i].MissionSlot != null && m_widgets[i].MissionSlot == mission_slot)
			{
				return m_widgets[i];
			}
		}
		for (int j = 0; j < m_widgets.Length; ++j)
		{
			if (m_widgets[j].MissionSlot == null)
			{
				return m_widgets[j];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Picks the completed mission whose widget has the lowest shifting index. For example,
	/// completed widgets at indices 2 and 0 give the one at 0.
	/// </summary>
	private WidgetMission get_complete_widget()
	{
		int index = int.MaxValue;
		WidgetMission complete_widget = null;
		foreach (WidgetMission widget in m_widgets)
		{
			if (widget.MissionSlot == null || widget.MissionSlot.Mission == null)
			{
				continue;
			}
			if (widget.MissionSlot.Mission.Objective.Progress == 1f && widget.WidgetShifting.Index < index)
			{
				index = widget.WidgetShifting.Index;
				complete_widget = widget;
			}
		}
		return complete_widget;
	}
	
	private IEnumerator repopulate_coroutine(float delay = 0f)
	{
		while (m_repopulating)
		{
			yield return new WaitForFixedUpdate();
		}
		// Input stays off until all collect and tween animations have settled.
		disable_input(this);
		m_repopulating = true;
		populate_widgets(MonoBehaviourSingleton<MissionManager>.Instance.Slots, delay);
		WidgetMission widget = get_complete_widget();
		if (widget != null)
		{
			// Only one reward is collected per pass. on_mission_rewards_consumed_listener starts
			// the next pass, which picks up any further completed mission.
			yield return StartCoroutine(polling_animation_coroutine());
			widget.collect_reward(0f);
		}
		yield return new WaitForSeconds(delay);
		yield return StartCoroutine(polling_animation_coroutine());
		m_repopulating = false;
		enable_input(this);
	}
	
	/// <summary>
	/// Ends only after 5 fixed ticks in a row with no busy widget, no active flyoff other than text
	/// up/down, and no show tween playing. Any busy tick resets the count to 0.
	/// </summary>
	private IEnumerator polling_animation_coroutine()
	{
		List<Type> exclusions = new List<Type> { typeof(FlyoffTextUp), typeof(FlyoffTextDown) };
		int clean_frames = 0;
		do
		{
			yield return new WaitForFixedUpdate();
			if (is_any_widget_busy() || MonoBehaviourSingleton<FlyoffManager>.Instance.is_any_active(exclusions) || UIHelper.is_any_tween_playing(m_show_tweens))
			{
				clean_frames = 0;
				continue;
			}
			clean_frames++;
		}
		while (clean_frames < CLEAN_FRAME_COUNT);
	}
	
	private bool is_any_widget_busy()
	{
		return Array.Find(m_widgets, (WidgetMission x) => x.IsBusy) != null;
	}

	#region Listeners
	
	private void on_widget_mission_dismiss_listener(WidgetMission widget)
	{
		if (m_pending_dismiss)
		{
			dismiss();
			return;
		}
		// Rebinds the dismissed widget to its slot so it shows the slot's next mission.
		widget.populate(widget.MissionSlot, 0f);
	}
	
	private void on_mission_rewards_consumed_listener(Mission mission)
	{
		if (gameObject.activeSelf)
		{
			// A skipped objective while a level-up is pending makes the popup close after the
			// widget is dismissed. That dismissal triggers the manager's pending pass, where the
			// level-up popup comes first.
			m_pending_dismiss = PopupLevelUp.Pending && mission.Objective.IsSkipping;
			StartCoroutine(repopulate_coroutine());
		}
	}
	
	private void on_objective_progress_change_listener(ObjectiveBase objective)
	{
		if (gameObject.activeSelf)
		{
			StartCoroutine(repopulate_coroutine());
		}
	}
	
	#endregion
}
