/*
 * A production config whose result items come from a loot table instead of a fixed list.
 */
using System.Collections.Generic;
using Oblelin.Game.Item;
using Oblelin.Game.Loot;
using UnityEngine;
using UnityEngine.Serialization;

namespace Oblelin.Game.Production
{

[CreateAssetMenu(fileName = "LootTableProductionConfig", menuName = "Oblelin/Config/LootTableProduction")]
public class LootTableProductionConfig : ProductionConfig
{
	public override List<ItemQuantity> ResultItems
	{
		get
		{
			// Each read builds a new list from the table's drops, evaluated with 0f. Drops that
			// yield ItemQuantity.Empty are left out.
			var result = new List<ItemQuantity>();
			foreach (LootDrop lootDrop in m_lootTableConfig.LootDrops)
			{
				ItemQuantity itemQuantity = LootHelper.CalculateLootDrop(lootDrop, 0f).Item;
				if (itemQuantity != ItemQuantity.Empty)
				{
					result.Add(itemQuantity);
				}
			}
			return result;
		}
	}

	[SerializeField]
	private LootTableConfig m_lootTableConfig;
}

}
