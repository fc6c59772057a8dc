/*
 * Serializable entry for a single kind of damage. It stores a type, a base minimum and maximum,
 * leveling data for each bound, a duration and a count. It can be built from a fixed or a random
 * damage config. GetDamage scales both bounds through GlobalEquipmentConfig.GetScaledValue for a
 * given level and rarity and packs them into a Vector2, which callers add together component-wise.
 */
using System;
using Oblelin.Game.Item;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	[Serializable]
	public struct DamageData
	{
		[SerializeField] private Damages.Base.DamageType m_type;
		[SerializeField] private float m_min;
		[SerializeField] private float m_max;
		[SerializeField] private Combat.Scripts.Weapons_New.Damages.LevelingData m_minLevelingData;
		[SerializeField] private Combat.Scripts.Weapons_New.Damages.LevelingData m_maxLevelingData;
		[SerializeField] private float m_duration;
		[SerializeField] private int m_count;

		public Damages.Base.DamageType Type => m_type;
		public float Min => m_min;
		public float Max => m_max;
		public Combat.Scripts.Weapons_New.Damages.LevelingData MinLevelingData => m_minLevelingData;
		public Combat.Scripts.Weapons_New.Damages.LevelingData MaxLevelingData => m_maxLevelingData;
		public float Duration => m_duration;
		public int Count => m_count;

		/// <summary>
		/// Duration defaults to 0 and count to 1 when the caller omits them.
		/// </summary>
		public DamageData(Combat.Scripts.Weapons_New.Damages.FixedDamageConfig config, float duration = 0f, int count = 1)
		{
			m_type = config.DamageType;
			// A fixed config gives both bounds the same base value and the same leveling data. For
			// example, Damage 10 sets Min and Max to 10 and scales them the same way.
			m_min = m_max = config.Damage;
			m_minLevelingData = m_maxLevelingData = config.LevelingData;
			m_duration = duration;
			m_count = count;
		}

		public DamageData(Combat.Scripts.Weapons_New.Damages.RandomDamageConfig config, float duration = 0f, int count = 1)
		{
			m_type = config.DamageType;
			m_min = config.Min;
			m_max = config.Max;
			m_minLevelingData = config.MinLevelingData;
			m_maxLevelingData = config.MaxLevelingData;
			m_duration = duration;
			m_count = count;
		}
		
		/// <summary>
		/// Returns x as the scaled minimum and y as the scaled maximum. Duration and Count play no
		/// part in the result.
		/// </summary>
		public Vector2 GetDamage(int level, ItemRarity rarity)
		{
			var damage = Vector2.zero;

			damage.x = Equipment.GlobalEquipmentConfig.GetScaledValue(
				Min,
				MinLevelingData.Scale, 
				MinLevelingData.Mode, 
				level, 
				rarity
			);
				
			damage.y = Equipment.GlobalEquipmentConfig.GetScaledValue(
				Max,
				MaxLevelingData.Scale, 
				MaxLevelingData.Mode, 
				level, 
				rarity
			);

			return damage;
		}
	}
}
