/*
 * Lets Unity Properties visitors read and write the LootSpawners dictionary of
 * LootSpawnerManager.Data, which maps each UniqueId to a LootSpawnerData record. The dictionary
 * type is registered first, so visitors can walk its keys and values through their own bags.
 */
using System.Collections.Generic;
using Oblelin.Engine;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved loot spawner records, keyed by the spawner's unique id.
	/// </summary>
	internal class LootSpawnerManager_Data_PropertyBag : ContainerPropertyBag<LootSpawnerManager.Data>
	{
		public LootSpawnerManager_Data_PropertyBag()
		{
			PropertyBag.RegisterDictionary<LootSpawnerManager.Data, Dictionary<UniqueId, LootSpawnerData>, UniqueId, LootSpawnerData>();
			AddProperty(new LootSpawners_Property());
		}

		class LootSpawners_Property : Property<LootSpawnerManager.Data, Dictionary<UniqueId, LootSpawnerData>>
		{
			public override string Name { get { return "LootSpawners"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Dictionary<UniqueId, LootSpawnerData> GetValue(ref LootSpawnerManager.Data container) => container.LootSpawners;
			/// <summary>
			/// SetValue swaps in a whole dictionary rather than merging entries.
			/// </summary>
			public override void SetValue(ref LootSpawnerManager.Data container, Dictionary<UniqueId, LootSpawnerData> value) => container.LootSpawners = value;
		}
	}
}
