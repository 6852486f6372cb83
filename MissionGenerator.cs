/*
 * Base component for mission generators: on_setup gathers objective and reward generators from
 * child components, lets reward components implementing IMissionSource apply their source type,
 * and subscribes to the static mission-complete event. The completion count and last completion
 * date live in SaveSystem under keys built from the serialized generator ID, so each ID keeps its
 * own record and generators sharing an ID share it. ObjectiveGenerators and RewardGenerators stay
 * null until on_setup runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public abstract class MissionGenerator : MonoBehaviour
{
	[SerializeField] private string m_unique_generator_id;
	public List<ObjectiveGeneratorBase> ObjectiveGenerators { get; private set; }
	public List<RewardGeneratorBase> RewardGenerators { get; private set; }
	
	public string UniqueGeneratorID { get { return m_unique_generator_id; } }
	public abstract bool IsGeneratorActive { get; }
	/// <summary>
	/// Every get and set goes straight to SaveSystem, so the += in the listener is a read followed
	/// by a write.
	/// </summary>
	public int NumMissionsCompleted { get { return SaveSystem.get_int(get_num_mission_completed_save_key(), 0); } private set { SaveSystem.set_int(get_num_mission_completed_save_key(), value); } }
	public System.DateTime LastMissionCompleteDate { get { return SaveSystem.get_date(get_last_mission_complete_date_save_key(), default(System.DateTime)); } private set { SaveSystem.set_date(get_last_mission_complete_date_save_key(), value); } }
	
	/// <summary>
	/// Conditional removes calls to this method from builds where neither DEBUG nor UNITY_EDITOR is
	/// defined; the method body itself is still compiled.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_skip()
	{
		NumMissionsCompleted = 1;
		LastMissionCompleteDate = Main.LastConfirmedDate;
	}
	
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public void debug_reset_completion_data()
	{
		NumMissionsCompleted = 0;
		LastMissionCompleteDate = System.DateTime.MinValue;
	}
	
	[System.Diagnostics.Conditional("DEBUG"), System.Diagnostics.Conditional("UNITY_EDITOR")]
	public void debug_reset_cooldowns()
	{
		ObjectiveGenerators.ForEach(x =>
		{
			x.LastCompleteDate = System.DateTime.MinValue;
		});
	}
	
	
	
	private void on_mission_complete_listener(Mission mission, bool force_skipped)
	{
		// The event is static and reaches every subscribed generator, so each one filters by ID;
		// force_skipped completions are counted the same way.
		if (mission.UniqueGeneratorID != UniqueGeneratorID)
			return;
		NumMissionsCompleted += 1;
		LastMissionCompleteDate = Main.LastConfirmedDate;
	}
	private string get_num_mission_completed_save_key() { return "Mission[" + UniqueGeneratorID + "]::Completed"; }
	private string get_last_mission_complete_date_save_key() { return "Mission[" + UniqueGeneratorID + "]::CompleteDate"; }
	
	
	public virtual void on_setup()
	{
		ObjectiveGenerators = GetComponentsInChildren<ObjectiveGeneratorBaseComponent>().Select(x => x.Generator).ToList();
		var reward_generator_base_components = GetComponentsInChildren<RewardGeneratorBaseComponent>();
		RewardGenerators = reward_generator_base_components.Select(x => x.Generator).ToList();
		for (int i = 0; i < reward_generator_base_components.Length; ++i)
		{
			var mission_source = reward_generator_base_components[i] as IMissionSource;
			if (mission_source != null)
			{
				mission_source.apply_mission_source_type();
			}
		}
		// Each call adds another subscription, and every subscription increments the count once
		// per completion.
		Mission.on_mission_complete_event += on_mission_complete_listener;
	}
}
