using System.Collections.Generic;
using UnityEngine;

// Loot capsule that include a random claw
// Create for specific requirement for A/B Testing
public class LootCapsuleClawABVariable : LootCapsuleClaw
{
	[SerializeField] private ClawSaveData m_data;

	private static readonly Dictionary<string, ClawBonusType> ATTRIBUTE_LOOKUP_TABLE = new Dictionary<string, ClawBonusType>()
	{
		{ "Tornado", ClawBonusType.PowerTornado },
		{ "RareReward", ClawBonusType.PowerSpawnUncommonLoot },
		{ "Magnet", ClawBonusType.BoostMagnetClaw },
		{ "LuckyLoot", ClawBonusType.PlayerResourceRandom },
		{ "MultiCollect", ClawBonusType.PowerAcquisitionRandom },
		{ "CapsuleHunter", ClawBonusType.BoostResourceMultiplier },
		{ "Hyperdrive", ClawBonusType.BoostFastRope },
		{ "Lightning", ClawBonusType.PowerLightning },
		{ "Wildcard", ClawBonusType.Random },
		{ "Explosion", ClawBonusType.PowerExplosion }
	};

	protected override ClawSaveData ClawSaveData
	{
		get
		{
			if (!ClawManager.Instance.HasGottenFirstClaw)
			{
				if (m_data != null)
				{
					ClawBonusType claw_bonus_type = ClawBonusType.Invalid;
					if (ATTRIBUTE_LOOKUP_TABLE.TryGetValue(ABVariables.STARTING_CLAW_ABILITY_NAME.Value, out claw_bonus_type)
							&& m_data.Attributes.Count > 0)
					{
						m_data.Attributes[0].ClawBonusType = claw_bonus_type;
						m_data.Attributes[0].PointLimit = ABVariables.STARTING_CLAW_MAX_LEVEL.Value * ClawHelper.Instance.AttributePointsPerLevel;
					}
					else
					{
						#if DEVELOPMENT_BUILD || UNITY_EDITOR
						Debug.LogWarning("Unsupported claw bonus type defined in A/B Test!");
						#endif
					}
				}

				ClawManager.Instance.HasGottenFirstClaw = true;

				return m_data;
			}

			return base.ClawSaveData;
		}
	}
}
