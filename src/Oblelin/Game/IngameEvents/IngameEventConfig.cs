using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Game.ResourceNodes;
using UnityEngine;
using UnityEngine.Serialization;
using Unity.Mathematics;

namespace Oblelin.Game.IngameEvents
{
	/// <summary>
	///     ingame events are events that could happen in all bases or the hub and are not aimed explicitly at one player.
	///     Examples for planned events:
	///     - earthquake
	///     - salvage drop/bounty drop
	///     - rich ore vein spawn (spawning gold/metal deposits)
	///     - raid approaching
	/// </summary>
	[CreateAssetMenu(fileName = "IngameEvent", menuName = "Oblelin/Config/IngameEvent")]
	public class IngameEventConfig : DatabaseObject
	{
		[SerializeField]
		private List<ResourceSpawnerData> m_spawnerData;

		/// <summary>
		/// Wraps the serialized list without copying it, so edits to the list made elsewhere show
		/// through this view.
		/// </summary>
		public System.Collections.Generic.IReadOnlyCollection<ResourceSpawnerData> SpawnerData =>
			m_spawnerData.AsReadOnly();

		/// <summary>
		///     resources that could be spawned. Always check the ResourceSpawnerData for the actual config and not from this
		///     list! This is used as preview for the UI
		/// </summary>
		public List<ConfigId> SpawnerResourcesIds
		{
			// Builds a new list on every read, one id per spawner entry in list order; duplicates
			// are kept and an empty config gives an empty list.
			get
			{
				List<ConfigId> spawnerResourcesIds = new List<ConfigId>();
				
				foreach (ResourceSpawnerData resourceData in m_spawnerData)
				{
					spawnerResourcesIds.Add(resourceData.Config.Id);
				}

				return spawnerResourcesIds;
			}
		}
	}
}
