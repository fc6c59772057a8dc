/*
 * Builds the Unity.Properties bag for ZoneDataManager.Data, exposing one dictionary of ZoneData
 * keyed by ConfigId.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Oblelin.Game.ZoneManagement;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved state of every zone, keyed by the zone's config id.
	/// </summary>
	internal class Oblelin_Game_ZoneManagement_ZoneDataManager_Data_PropertyBag : ContainerPropertyBag<ZoneDataManager.Data>
	{
		public Oblelin_Game_ZoneManagement_ZoneDataManager_Data_PropertyBag()
		{
			// Registers the Dictionary<ConfigId, ZoneData> type so that visitors can walk the
			// entries pair by pair.
			PropertyBag.RegisterDictionary<ZoneDataManager.Data, Dictionary<ConfigId, ZoneData>, ConfigId, ZoneData>();
			AddProperty(new ZoneDatas_Property());
		}

		class ZoneDatas_Property : Property<ZoneDataManager.Data, Dictionary<ConfigId, ZoneData>>
		{
			public override string Name { get { return "ZoneDatas"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Dictionary<ConfigId, ZoneData> GetValue(ref ZoneDataManager.Data container) => container.ZoneDatas;
			/// <summary>
			/// Assigns the whole dictionary; entries are not merged into any existing one.
			/// </summary>
			public override void SetValue(ref ZoneDataManager.Data container, Dictionary<ConfigId, ZoneData> value) => container.ZoneDatas = value;
		}
	}
}
