/*
 * Configures a Harvest Resources objective as a list of resource node configs with target
 * quantities, and keeps a harvest count for each config in the data object it creates.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Assets;
using Oblelin.Game.ResourceNodes;
using UnityEngine;

namespace Oblelin.Game.Combat.Missions
{
	[MissionObjectiveNode("Harvest Resources")]
	public class HarvestResourceNodeMissionObjectiveConfig : MissionObjectiveConfig
	{
		[Serializable]
		public struct Resource
		{
			public ResourceNodeConfig NodeConfig;
			public int Quantity;
		}

		[SerializeField] private Resource[] m_resourcesArray;
		
		public IReadOnlyList<Resource> GetResources()
		{
			return m_resourcesArray;
		}
		
		public override MissionObjectiveData CreateMissionObjectiveData()
		{
			return new HarvestResourceNodeMissionObjectiveData(this);
		}
		
		public override IEnumerable<AssetRef<GameObject>> Addressables => Enumerable.Empty<AssetRef<GameObject>>();
	}

	public class HarvestResourceNodeMissionObjectiveData : MissionObjectiveData
	{
		private Dictionary<ResourceNodeConfig, int> m_resources = new Dictionary<ResourceNodeConfig, int>();
		
		/// <summary>
		/// Every listed node config starts at zero; a config listed twice makes Dictionary.Add
		/// throw.
		/// </summary>
		public HarvestResourceNodeMissionObjectiveData(HarvestResourceNodeMissionObjectiveConfig missionObjectiveConfig)
		{
			foreach (var missionObjectiveResource in missionObjectiveConfig.GetResources())
			{
				m_resources.Add(missionObjectiveResource.NodeConfig, 0);
			}
		}
		
		public Dictionary<ResourceNodeConfig, int> Resources => m_resources; 
		
		public override MissionObjectiveLogic CreateLogic(MissionObjectivesGraph.Node configNode)
		{
			return new HarvestResourceNodeMissionObjectiveLogic(this, configNode);
		}
		
		/// <summary>
		/// Counts one harvest for a listed config and ignores any other config. Two calls for a
		/// listed config move its count from 0 to 2, and nothing here caps the count at the
		/// configured Quantity.
		/// </summary>
		public void AddResource(ResourceNodeConfig resourceNodeConfig)
		{
			if (m_resources.ContainsKey(resourceNodeConfig))
			{
				var number = m_resources[resourceNodeConfig];
				m_resources[resourceNodeConfig] = number + 1;
			}
		}
	}
}
