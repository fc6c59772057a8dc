/*
 * Holds a weapon's direct and damage-over-time entries as serialized arrays. It rebuilds per-type
 * lookup maps and ordered lists of distinct types from them. BuildData runs from both data
 * constructors and from both serialization callbacks, so the maps match the arrays after a load or
 * an inspector edit. Totals add the scaled damage of every entry, per-type queries add only the
 * entries of one type, and damage per second multiplies a total by a fire rate.
 */
using System;
using System.Collections.Generic;
using Oblelin.Game.Item;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Weapons
{
	[Serializable]
	public class DamageDataHandler : ISerializationCallbackReceiver
	{
		/// <summary>
		/// Both arrays start empty, so the loops below handle an unconfigured handler and return
		/// zeros.
		/// </summary>
		[SerializeField] private DamageData[] m_damageData = Array.Empty<DamageData>();
		[SerializeField] private DamageData[] m_dotDamageData = Array.Empty<DamageData>();

		/// <summary>
		/// These maps are not serialized and exist only as views rebuilt from the arrays.
		/// </summary>
		private readonly Dictionary<Damages.Base.DamageType, List<DamageData>> m_damageDataMap = new();
		private readonly Dictionary<Damages.Base.DamageType, List<DamageData>> m_dotDamageDataMap = new();
		/// <summary>
		/// The type lists keep the order in which each type first appears in its array.
		/// </summary>
		public List<Damages.Base.DamageType> DamageDataTypes { get; } = new();
		public List<Damages.Base.DamageType> DotDamageDataTypes { get; } = new();


		/// <summary>
		/// Only the three-argument constructor sets HasFireRate to true. The two-array constructor
		/// leaves m_fireRate at 0.
		/// </summary>
		[SerializeField, HideInInspector] private float m_fireRate;
		[SerializeField, HideInInspector] private bool m_hasFireRate;

		public IReadOnlyDictionary<Damages.Base.DamageType, List<DamageData>> DamageData => m_damageDataMap;
		public IReadOnlyDictionary<Damages.Base.DamageType, List<DamageData>> DotDamageData => m_dotDamageDataMap;
		public float FireRate => m_fireRate;
		public bool HasFireRate => m_hasFireRate;

		public DamageDataHandler()
		{
		}
		public DamageDataHandler(DamageData[] damageData, DamageData[] dotDamageData, float fireRate)
		{
			// The arrays are used as given, and the maps are built from them here.
			m_damageData = damageData;
			m_dotDamageData = dotDamageData;
			m_fireRate = fireRate;
			m_hasFireRate = true;
			BuildData();
		}
		public DamageDataHandler(DamageData[] damageData, DamageData[] dotDamageData)
		{
			m_damageData = damageData;
			m_dotDamageData = dotDamageData;
			m_hasFireRate = false;
			BuildData();
		}

		/// <summary>
		/// Uses the stored rate, so on a handler built without a fire rate the result is (0, 0).
		/// </summary>
		public (float, float) GetDamagePerSecond(int level, ItemRarity rarity) => GetDamagePerSecond(level, rarity, m_fireRate);

		/// <summary>
		/// Example: total damage (10, 20) at fireRate 2 gives (20, 40).
		/// </summary>
		public (float, float) GetDamagePerSecond(int level, ItemRarity rarity, float fireRate)
		{
			var (min, max) = GetTotalDamage(level, rarity);

			return (min * fireRate, max * fireRate);
		}

		/// <summary>
		/// Adds direct and damage-over-time entries into one range. For example, a direct entry of
		/// (5, 8) and a damage-over-time entry of (2, 2) give (7, 10).
		/// </summary>
		public (float, float) GetTotalDamage(int level, ItemRarity rarity)
		{
			var damage = Vector2.zero;

			for (var i = 0; i < m_damageData.Length; i++)
			{
				var data = m_damageData[i];
				damage += data.GetDamage(level, rarity);
			}

			for (var i = 0; i < m_dotDamageData.Length; i++)
			{
				var data = m_dotDamageData[i];
				damage += data.GetDamage(level, rarity);
			}

			return (damage.x, damage.y);
		}

		public (float, float) GetDamage(Damages.Base.DamageType damageType, int level, ItemRarity rarity) => GetDamage(damageType, level, rarity, m_damageDataMap);

		public (float, float) GetDotDamage(Damages.Base.DamageType damageType, int level, ItemRarity rarity) => GetDamage(damageType, level, rarity, m_dotDamageDataMap);

		/// <summary>
		/// Shared by GetDamage and GetDotDamage. A type missing from the map leaves dataArray null,
		/// so count is 0 and the result is (0, 0).
		/// </summary>
		private static (float, float) GetDamage(
			Damages.Base.DamageType damageType,
			int level,
			ItemRarity rarity,
			Dictionary<Damages.Base.DamageType, List<DamageData>> dataMap
		)
		{
			var damage = Vector2.zero;

			dataMap.TryGetValue(damageType, out var dataArray);
			var count = dataArray?.Count ?? 0;

			for (var i = 0; i < count; i++)
			{
				var data = dataArray[i];
				damage += data.GetDamage(level, rarity);
			}

			return (damage.x, damage.y);
		}

		/// <summary>
		/// Clears everything first so that repeated calls do not add duplicate entries or types.
		/// Entries sharing a type keep their array order inside the type's list.
		/// </summary>
		private void BuildData()
		{
			m_damageDataMap.Clear();
			m_dotDamageDataMap.Clear();
			DamageDataTypes.Clear();
			DotDamageDataTypes.Clear();

			for (var i = 0; i < m_damageData.Length; i++)
			{
				var data = m_damageData[i];

				if (!m_damageDataMap.ContainsKey(data.Type))
				{
					DamageDataTypes.Add(data.Type);
					m_damageDataMap[data.Type] = new List<DamageData>();
				}

				m_damageDataMap[data.Type].Add(data);
			}

			for (var i = 0; i < m_dotDamageData.Length; i++)
			{
				var data = m_dotDamageData[i];

				if (!m_dotDamageDataMap.ContainsKey(data.Type))
				{
					DotDamageDataTypes.Add(data.Type);
					m_dotDamageDataMap[data.Type] = new List<DamageData>();
				}

				m_dotDamageDataMap[data.Type].Add(data);
			}
		}

		/// <summary>
		/// Rebuilding on both callbacks keeps the lookup maps in step with the arrays after a
		/// deserialize or an edit.
		/// </summary>
		public void OnBeforeSerialize() => BuildData();
		public void OnAfterDeserialize() => BuildData();
	}
}
