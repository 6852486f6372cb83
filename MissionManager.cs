/*
 * Keeps a serialized list of mission slots, each unlocked by player level, and fills empty
 * unlocked slots with missions. A refresh tries linear generators first, choosing randomly among
 * active ones not already running with the lowest priority value, then the priority repeatable
 * generator, then the ordinary one, passing current missions so their objectives are avoided.
 * Refreshes run after load (except in the first session), on level-up, on loot from sources other
 * than the prize wheel or mission rewards, and after a mission's rewards are consumed, which
 * empties its slot. on_setup must run before load, since a refresh calls the generators.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class MissionSlot
{
	[SerializeField] private int m_unlock_level;
	
	public bool Viewed { get; set; }
	private Mission m_mission;
	/// <summary>
	/// Assigning any mission, null included, clears Viewed, so a Viewed value must be set after the
	/// mission.
	/// </summary>
	public Mission Mission { get { return m_mission; } set { m_mission = value; Viewed = false; } }
	public int UnlockLevel { get { return m_unlock_level; } }
	/// <summary>
	/// A slot with UnlockLevel 5 opens when the player reaches level 5.
	/// </summary>
	public bool IsUnlocked { get { return MonoBehaviourSingleton<Player>.Instance.Level >= UnlockLevel; } }
}



public class MissionManager : MonoBehaviourSingleton<MissionManager>
{
	private const string MISSION_COUNT_SAVE_KEY = "Mission::Count";
	private const string HAD_FIRST_COOLDOWN_SAVE_KEY = "MissionManager::HadFirstCooldown";
	
	public List<LinearMissionGenerator> LinearMissionGenerators { get; private set; }
	[SerializeField] private List<MissionSlot> m_slots;
	public List<MissionSlot> Slots { get { return m_slots; } }
	[SerializeField] private RepeatableMissionGenerator m_priority_repeatable_mission_generator;
	public RepeatableMissionGenerator PriorityRepeatableMissionGenerator { get; private set; }
	[SerializeField] private RepeatableMissionGenerator m_repeatable_mission_generator;
	public RepeatableMissionGenerator RepeatableMissionGenerator { get; private set; }
	
	public bool SystemLocked { get { return SystemUnlockLevel > MonoBehaviourSingleton<Player>.Instance.Level; } }
	/// <summary>
	/// Lowest unlock level over all slots; with no slots it stays int.MaxValue, which keeps
	/// SystemLocked true.
	/// </summary>
	public int SystemUnlockLevel { get { var level = int.MaxValue; foreach (var slot in Slots) level = Mathf.Min(level, slot.UnlockLevel); return level; } }
	
	private bool m_had_first_cooldown = false;
	
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_skip_linear_missions()
	{
		LinearMissionGenerators.ForEach(x =>
		{
		});
	}
	
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_reset_linear_missions()
	{
		LinearMissionGenerators.ForEach(x =>
		{
		});
	}
	
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_reset_repeatable_missions()
	{
	}
	
	
	
	
	public void on_setup()
	{
		LinearMissionGenerators = new List<LinearMissionGenerator>(GetComponentsInChildren<LinearMissionGenerator>());
		LinearMissionGenerators.ForEach(x => x.on_setup());
		
		// Both repeatable generators must be set up here before any refresh calls their
		// generate_mission.
		PriorityRepeatableMissionGenerator = m_priority_repeatable_mission_generator.GetComponent<RepeatableMissionGenerator>();
		PriorityRepeatableMissionGenerator.on_setup();
		
		RepeatableMissionGenerator = m_repeatable_mission_generator.GetComponent<RepeatableMissionGenerator>();
		RepeatableMissionGenerator.on_setup();
		
		Mission.on_mission_rewards_consumed_event += on_mission_rewards_consumed_listener;
		Player.on_level_increased_event += on_player_level_increased_listener;
		LootBase.on_loot_acquired_event += on_loot_acquired_listener;
	}
	public void load()
	{
		// Clamping keeps the stored count within 0..Slots.Count: a stored 5 with 3 slots loads
		// only 3 missions.
		var mission_count = Mathf.Clamp(SaveSystem.get_int(MISSION_COUNT_SAVE_KEY, 0), 0, Slots.Count);
		for (int i = 0; i < Slots.Count; ++i)
		{
			if (i < mission_count)
			{
				// Missions were saved under consecutive indices, so mission i goes into slot i
				// whichever slot held it before saving.
				var mission = new Mission(get_mission_save_key_base(i));
				if (mission != null)
				{
					Slots[i].Mission = mission;
				}
			}
			// Read after the mission is assigned, because assigning Mission clears Viewed.
			Slots[i].Viewed = SaveSystem.get_bool(get_viewed_save_key(i), false);
		}
		m_had_first_cooldown = SaveSystem.get_bool(HAD_FIRST_COOLDOWN_SAVE_KEY, false);
		
		// The refresh is deferred through GameHelper.wait_to_call instead of running inline; in
		// the first session none is scheduled here.
		if (!Main.IsFirstSession)
			GameHelper.wait_to_call(this, refresh_mission_slots);
	}
	/// <summary>
	/// Only unlocked slots are written, and missions are saved under consecutive indices without
	/// gaps, matching how load refills slots from the front. A mission's Viewed goes under its
	/// mission index, so it stays with the mission.
	/// </summary>
	public void save()
	{
		var mission_count = 0;
		for (int i = 0; i < Slots.Count; ++i)
		{
			if (Slots[i].IsUnlocked)
			{
				if (Slots[i].Mission != null)
				{
					Slots[i].Mission.save(get_mission_save_key_base(mission_count));
					mission_count += 1;
				}
				// For a slot with a mission, mission_count - 1 is the index just used for it; an
				// empty slot uses its slot index. With missions in slots 0 and 2 and slot 1
				// locked, the missions go to indices 0 and 1, and slot 2's Viewed is stored under
				// 1.
				SaveSystem.set_bool(get_viewed_save_key(Slots[i].Mission != null ? mission_count - 1 : i), Slots[i].Viewed);
			}
		}
		SaveSystem.set_int(MISSION_COUNT_SAVE_KEY, mission_count);
		SaveSystem.set_bool(HAD_FIRST_COOLDOWN_SAVE_KEY, m_had_first_cooldown);
	}
	
	/// <summary>
	/// Counts slots whether locked or not, so each linear generator has at most one mission in the
	/// slots at a time.
	/// </summary>
	private bool is_in_progress(string mission_generator_id) { return Slots.FirstOrDefault(x => x.Mission != null && x.Mission.UniqueGeneratorID == mission_generator_id) != null; }
	
	
	private void refresh_mission_slots()
	{
		// Don't do anything if there are no slots available.
		if (SystemLocked)
			return;
		
		foreach (var slot in Slots)
		{
			// If the current slot is locked or has a mission, we don't need to deal with it right now.
			if (!slot.IsUnlocked || slot.Mission != null)
				continue;
			
			// If there is a new mission to add to the slot, we are done with this slot, but continue to search for other slots that need work.
			if (start_next_linear_mission(slot))
				continue;
			start_next_repeatable_mission(slot);
		}
	}
	private bool start_next_linear_mission(MissionSlot slot)
	{
		var predicate = new System.Predicate<LinearMissionGenerator>(x => { return x.IsGeneratorActive && !is_in_progress(x.UniqueGeneratorID); });
		var next_list = LinearMissionGenerators.FindAll(predicate);
		if (next_list.Count > 0)
		{
			// Lower Priority values win: with active candidates of priority 2, 1 and 1, only the
			// two with priority 1 remain and one is picked at random.
			var target_priority = int.MaxValue;
			foreach (var next in next_list)
			{
				if (next.Priority < target_priority)
					target_priority = next.Priority;
			}
			
			LinearMissionGenerator next_selection = GameHelper.get_random_entry<LinearMissionGenerator>(next_list.FindAll(x => x.Priority == target_priority));
			if (next_selection != null)
			{
				var mission = next_selection.generate_mission();
				// If the chosen generator returns null, false makes the caller fall back to
				// repeatable generators; the other linear candidates are not tried.
				if (mission != null)
				{
					slot.Mission = mission;
					return true;
				}
			}
		}
		return false;
	}
	private void start_next_repeatable_mission(MissionSlot slot)
	{
		// Only missions in unlocked slots go into the ignore list, so missions held in locked
		// slots do not exclude objectives.
		var ignore_list = Slots.FindAll(x => x.IsUnlocked && x.Mission != null).Select(x => x.Mission).ToList();
		// The priority generator gets first pick; the ordinary one is asked only when it returns
		// null, and the slot stays empty if both do.
		var mission = PriorityRepeatableMissionGenerator.generate_mission(ignore_list);
		if (mission == null)
		{
			mission = RepeatableMissionGenerator.generate_mission(ignore_list);
			if (mission == null)
				return;
		}
		
		slot.Mission = mission;
	}
	
	private void on_mission_rewards_consumed_listener(Mission mission)
	{
		// Matched by reference; rewards consumed for a mission not in any slot are ignored.
		var completed_slot = Slots.FirstOrDefault(x => x.Mission == mission);
		if (completed_slot == null)
			return;
		completed_slot.Mission = null;
		GameHelper.wait_to_call(this, refresh_mission_slots);
	}
	
	private void on_player_level_increased_listener(int level)
	{
		// Runs at once rather than deferred, so slots unlocked by the new level can be filled
		// straight away.
		refresh_mission_slots();
	}
	
	private void on_loot_acquired_listener(LootEventData loot_event_data)
	{
		if (loot_event_data.acquisition_type == AcquisitionType.PrizeWheel || loot_event_data.acquisition_type == AcquisitionType.MissionReward)
			return;
		refresh_mission_slots();
	}
		
	/// <summary>
	/// Two-digit zero padding: index 3 gives "Mission[03]::", while indices from 100 up get three
	/// digits.
	/// </summary>
	private string get_mission_save_key_base(int index) { return "Mission[" + index.ToString("00") + "]::"; }
	private string get_viewed_save_key(int index) { return "MissionSlot[" + index.ToString() + "]::Viewed"; }
	
	/// <summary>
	/// Instance is assigned when Unity calls Awake on this component.
	/// </summary>
	private void Awake() { Instance = this; }
}
