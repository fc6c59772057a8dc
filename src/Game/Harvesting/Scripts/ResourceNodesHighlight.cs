/*
 * Attached to a scene object, it highlights the resource nodes near it every frame. Each Update
 * first restores every node highlighted in the previous frame. It then queries the current zone's
 * resource quad tree around the object's position and highlights each hit that has a VFX holder.
 * OnDisable restores whatever is still highlighted.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.ZoneManagement;
using Oblelin.Game.ResourceNodes;
using Unity.Entities;
using UnityEngine;

namespace Game.Harvesting.Scripts
{
	public class ResourceNodesHighlight : MonoBehaviour
	{
		/// <summary>
		/// Fetched once in Start for the zone that is current at that moment.
		/// </summary>
		private QuadTree<Entity> m_resources;
		/// <summary>
		/// Reused each frame to avoid allocating a new list per query.
		/// </summary>
		private List<Entity> m_queryResult = new List<Entity>();
		/// <summary>
		/// Holders highlighted in the previous frame; a set, so a holder reached twice is restored
		/// only once.
		/// </summary>
		private HashSet<ResourceNode_VFXDataHolder> m_activeNodes = new HashSet<ResourceNode_VFXDataHolder>();

		private void Start()
		{
			m_resources = ECS
				.GetExistingSystem<ResourceSystem>()
				.GetResources(Singleton<ZoneManager>.Instance.CurrentZone.Id);
		}

		private void Update()
		{
			foreach (ResourceNode_VFXDataHolder vfxNode in m_activeNodes)
			{
				// A holder destroyed since the last frame compares equal to null in Unity and is
				// skipped.
				if (vfxNode != null)
				{
					vfxNode.UseRimLight(false);
					vfxNode.ChangeToOriginalMaterials();
				}
			}

			m_activeNodes.Clear();
			m_queryResult.Clear();
			// The radius is half the object's local x scale; for example, a scale of 10 searches
			// within 5 units of its position.
			m_resources
				.QueryData(transform.position, transform.localScale.x * 0.5f, m_queryResult);

			foreach (Entity resourceEntity in m_queryResult)
			{
				if (ECS.EntityManager
					.HasComponent<UnityInstanceComponent>(resourceEntity))
				{
					ResourceNode_VFXDataHolder resourceVFXDataHolderComponent = ECS.EntityManager
						.GetComponentObject<UnityInstanceComponent>(resourceEntity).Instance
						.GetComponentInChildren<ResourceNode_VFXDataHolder>();

					if (resourceVFXDataHolderComponent != null)
					{
						m_activeNodes.Add(resourceVFXDataHolderComponent);

						resourceVFXDataHolderComponent.ChangeDissolveMaterial();
						resourceVFXDataHolderComponent.UseRimLight(true);
					}
				}
			}
		}

		/// <summary>
		/// Restores the materials and rim light of remaining nodes so none stay highlighted after
		/// the component stops updating.
		/// </summary>
		private void OnDisable()
		{
			foreach (ResourceNode_VFXDataHolder vfxNode in m_activeNodes)
			{
				if (vfxNode != null)
				{
					vfxNode.UseRimLight(false);
					vfxNode.ChangeToOriginalMaterials();
				}
			}

			m_activeNodes.Clear();
			m_queryResult.Clear();
		}
	}
}
