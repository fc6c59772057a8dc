/*
 * Static helpers for resource node entities. Two predicates check which components an entity has
 * before it may be harvested or cleaned up. GetCleanupCost adds up per-node costs from each node's
 * grow stage plus a research modifier. The last pair turns the visual highlight on and off through
 * the node's VFX holder.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Oblelin.Game.ResourceNodes;
using Unity.Entities;

namespace Game.Harvesting.Scripts
{
	public static class HarvesterHelper
	{
		/// <summary>
		/// Exists is checked first, so the component checks run only on a live entity. The node
		/// must carry HarvestableComponent and be neither blocked nor respawning.
		/// </summary>
		public static bool IsHarvestable(EntityManager entityManager, Entity entity)
		{
			return entityManager.Exists(entity) &&
				   entityManager.HasComponent<HarvestableComponent>(entity) &&
				   !entityManager.HasComponent<ResourceNodeBlockedComponent>(entity) &&
				   !entityManager.HasComponent<ResourceNodeRespawnComponent>(entity);
		}

		/// <summary>
		/// Same as IsHarvestable but without requiring HarvestableComponent, so any live node that
		/// is not blocked and not respawning qualifies.
		/// </summary>
		public static bool IsCleanuppable(EntityManager entityManager, Entity entity)
		{
			return entityManager.Exists(entity) &&
				   !entityManager.HasComponent<ResourceNodeBlockedComponent>(entity) &&
				   !entityManager.HasComponent<ResourceNodeRespawnComponent>(entity);
		}

		/// <summary>
		/// Both modifiers are fetched once before the loop, and entities that no longer exist are
		/// skipped. Example: stage costs 3 and 5, with the first stage harvestable (harvest
		/// modifier 1.5 adds 1) and the second not (cleanup modifier -2.0 adds -2), give 4 + 3 = 7.
		/// An empty list returns 0.
		/// </summary>
		public static uint GetCleanupCost(IReadOnlyList<Entity> resources)
		{
			long totalCost = 0;
			float harvestModifier = ResearchEffectGetter<HarvestCostModifierComponent>.GetModifier();
			float cleanUpModifier = ResearchEffectGetter<CleanupCostModifierComponent>.GetModifier();

			foreach (Entity resourceEntity in resources)
			{
				if (ECS.Exists(resourceEntity))
				{
					ResourceNodeConfig resourceNodeConfig = ECS.GetConfig<ResourceNodeConfig>(resourceEntity);
					GrowStageComponent growStageComponent = ECS.Get<GrowStageComponent>(resourceEntity);
					var resourceGrowStage = resourceNodeConfig.GetGrowStage(growStageComponent.Stage);

					// The node's current grow stage decides which research modifier applies.
					float growStageModifier = resourceGrowStage.Harvestable ? harvestModifier : cleanUpModifier;

					// The modifier is truncated toward zero when cast, e.g. 2.7 adds 2; a negative
					// total is clamped to zero on return.
					totalCost += resourceGrowStage.CleanUpCost + (long) growStageModifier;
				}
			}

			return (uint) System.Math.Max(0L, totalCost);
		}

		/// <summary>
		/// Returns without effect for Entity.Null or an entity with no UnityInstanceComponent.
		/// Otherwise it uses the first VFX holder found under the instance, switching it to the
		/// dissolve material and turning the rim light on.
		/// </summary>
		public static void HighlightResourceNode(Entity entity)
		{
			if (entity == Entity.Null || !ECS.EntityManager.HasComponent<UnityInstanceComponent>(entity))
			{
				return;
			}

			// Set highlight
			ResourceNode_VFXDataHolder resourceVFXDataHolder = ECS.EntityManager
				.GetComponentObject<UnityInstanceComponent>(entity).Instance.GetComponentInChildren<ResourceNode_VFXDataHolder>();

			if (resourceVFXDataHolder != null)
			{
				resourceVFXDataHolder.ChangeDissolveMaterial();
				resourceVFXDataHolder.UseRimLight(true);
			}
		}

		/// <summary>
		/// Undoes HighlightResourceNode, with the same guards: the rim light is turned off and then
		/// the original materials are restored.
		/// </summary>
		public static void RemoveHighlightFromResourceNode(Entity entity)
		{
			if (entity == Entity.Null || !ECS.EntityManager.HasComponent<UnityInstanceComponent>(entity))
			{
				return;
			}

			// Remove highlight
			ResourceNode_VFXDataHolder resourceVFXDataHolder = ECS.EntityManager
				.GetComponentObject<UnityInstanceComponent>(entity).Instance.GetComponentInChildren<ResourceNode_VFXDataHolder>();

			if (resourceVFXDataHolder != null)
			{
				resourceVFXDataHolder.UseRimLight(false);
				resourceVFXDataHolder.ChangeToOriginalMaterials();
			}
		}
	}
}
