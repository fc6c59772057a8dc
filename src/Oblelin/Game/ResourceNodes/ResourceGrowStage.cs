/*
 * Holds the serialized settings for one growth stage of a resource node: initial spawn chance,
 * whether it can be harvested and the harvest and clean-up costs, time to grow, guaranteed drop
 * items and an optional extra loot table. Values come from the private serialized fields and are
 * read through properties; only the spawn chance has a setter.
 */
using System;
using UnityEngine;
using Oblelin.Game.Item;

namespace Oblelin.Game.ResourceNodes
{
	[Serializable]
	public class ResourceGrowStage
	{
		/// <summary>
		/// The inspector limits m_initialSpawnChance to 0..1, but this setter does not clamp, so
		/// code can store values outside that range.
		/// </summary>
		public float InitialSpawnChance
		{
			get
			{
				return this.m_initialSpawnChance;
			}
			set
			{
				this.m_initialSpawnChance = value;
			}
		}

		public ItemQuantity[] MainDropItems
		{
			get
			{
				return this.m_mainDropItems;
			}
		}

		/// <summary>
		/// Returns null whenever m_hasExtraDrop is false, even if a table is assigned.
		/// </summary>
		public ItemLootTable ExtraDropTable
		{
			get
			{
				if (!this.m_hasExtraDrop)
				{
					return null;
				}
				return this.m_extraDropTable;
			}
		}

		public bool HasExtraDrop
		{
			get
			{
				return this.m_hasExtraDrop;
			}
		}

		public int TimeToGrow
		{
			get
			{
				return this.m_timeToGrow;
			}
		}

		public bool Harvestable
		{
			get
			{
				return this.m_harvestable;
			}
		}

		public uint HarvestCost
		{
			get
			{
				return this.m_harvestCost;
			}
		}

		public uint CleanUpCost
		{
			get
			{
				return this.m_cleanUpCost;
			}
		}

		private bool IsExtraDropTableValid()
		{
			return this.m_hasExtraDrop && (this.m_extraDropTable == null || this.m_extraDropTable.IsTableInvalid());
		}

		/// <summary>
		/// The new stage gets its own main drop array, while the extra loot table is the same
		/// instance this stage holds.
		/// </summary>
		public ResourceGrowStage Clone()
		{
			return new ResourceGrowStage
			{
				m_harvestable = this.m_harvestable,
				m_timeToGrow = this.m_timeToGrow,
				m_hasExtraDrop = this.m_hasExtraDrop,
				m_mainDropItems = this.CloneMainDropItems(),
				m_extraDropTable = this.CloneExtraLootTable()
			};
		}

		/// <summary>
		/// Null stays null; otherwise a new array of equal length with each element assigned in
		/// order, so replacing entries in the clone's array leaves this stage's array unchanged.
		/// </summary>
		private ItemQuantity[] CloneMainDropItems()
		{
			if (this.m_mainDropItems != null)
			{
				ItemQuantity[] array = new ItemQuantity[this.m_mainDropItems.Length];
				for (int i = 0; i < this.m_mainDropItems.Length; i++)
				{
					array[i] = this.m_mainDropItems[i];
				}
				return array;
			}
			return null;
		}

		private ItemLootTable CloneExtraLootTable()
		{
			return this.m_extraDropTable;
		}

		[SerializeField]
		[Range(0f, 1f)]
		private float m_initialSpawnChance;

		[SerializeField]
		private bool m_harvestable;

		[SerializeField]
		private ItemQuantity[] m_mainDropItems;

		[SerializeField]
		private int m_timeToGrow;

		[SerializeField]
		private bool m_hasExtraDrop;

		[SerializeField]
		private ItemLootTable m_extraDropTable;

		/// <summary>
		/// Field initializers give new instances a harvest cost of 1 and a clean-up cost of 2 until
		/// serialized values replace them.
		/// </summary>
		[SerializeField]
		private uint m_harvestCost = 1U;

		[SerializeField]
		private uint m_cleanUpCost = 2U;
	}
}
