/*
 * Always-active generator that builds a mission from a randomly chosen eligible objective
 * generator and a random reward generator, sizing the reward by the objective's difficulty rating
 * when it has one. Cooldown counters move whenever there are no candidates or a mission is built:
 * the chosen objective generator resets to its Cooldown and the others count down by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RepeatableMissionGenerator : MissionGenerator
{
	public override bool IsGeneratorActive { get { return true; } }
	
	public Mission generate_mission(List<Mission> ignore_list)
	{
		var next_objective_generators = new List<ObjectiveGeneratorBase>();
		foreach (var g in ObjectiveGenerators)
		{
			if (!g.IsGeneratorActive)
				continue;
			var reject_g = false;
			// A generator is excluded if a listed mission already came from it or that mission's
			// objective reports a conflict with its objective type.
			foreach (var m in ignore_list)
			{
				if (m.Objective.UniqueObjectiveGeneratorID == g.UniqueID)
				{
				  	reject_g = true;
					break;
				}
				if (m.Objective.is_conflicting(g.ObjectiveType))
				{
					reject_g = true;
					break;
				}
			}
			if (reject_g)
				continue;
			next_objective_generators.Add(g);
		}
		if (next_objective_generators.Count == 0)
		{
			// A call that finds no candidate still counts down every objective generator by one.
			ObjectiveGenerators.ForEach(x => x.CooldownCounter -= 1);
			return null;
		}
		
		var next_objective_generator = UtilityHelper.get_random_object(next_objective_generators);
		if (next_objective_generator == null)
			return null;
		
		var next_reward_generator = UtilityHelper.get_random_object(RewardGenerators);
		if (next_reward_generator == null)
			return null;
		
		var optional_difficulty_rating = (next_objective_generator as IDifficultyRating);
		// Objective generators without IDifficultyRating are treated as rating 1.
		var reward = next_reward_generator.generate(optional_difficulty_rating == null ? 1 : optional_difficulty_rating.DifficultyRating);
		var objective = next_objective_generator.generate();
		
		// Cooldowns change only once both generators were picked: with Cooldown 3 the chosen one's
		// counter becomes 3 while another drops from 2 to 1.
		foreach (var g in ObjectiveGenerators)
		{
			if (g == next_objective_generator)
				g.CooldownCounter = g.Cooldown;
			else
				g.CooldownCounter -= 1;
		}
		
		// Each new mission starts with fresh assistance data whose counters are all 0.
		var assistance = new MissionAssistance(new MissionAssistanceData());
		return new Mission(objective, reward, UniqueGeneratorID, assistance);
	}
}
