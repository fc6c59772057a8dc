/*
 * Applies capacity bonuses from finished research. When a research entity that carries a capacity
 * modifier has its done component changed, the modifier's value is added once to the extra
 * capacity of the matching storage in InventorySystem.
 */
using System.Collections.Generic;
using Unity.Entities;
using Unity.Jobs;
using Unity.Mathematics;
using Unity.Collections;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Research;
using Oblelin.Game.Research.UnlockRequirement;
using Oblelin.Game.Item;
using Oblelin.Engine;
using Oblelin.Game.Handbook;
using Oblelin.Game.UI;

namespace Oblelin.Game.Storage
{
    public class InventoryCapacityModifierSystem : MainThreadSystemBase
    {
        /// <summary>
        /// Research entities whose bonus has already been added. The set lives as long as this
        /// system, so a later change to the same entity's done component adds nothing more.
        /// </summary>
        private readonly HashSet<Entity> m_appliedResearch = new HashSet<Entity>();

        public InventoryCapacityModifierSystem( ) 
        {
        }

        protected override void OnUpdate(EntityCommandBuffer ecb)
        {
            var applied = m_appliedResearch;
            Entities
                .WithAll<ResearchComponent, ResearchDoneComponent>()
                .WithChangeFilter<ResearchDoneComponent>()
                .WithStructuralChanges()
                .ForEach((Entity entity, in InventoryCapacityModifierComponent modifierComponent) =>
                {
                    // HashSet.Add returns false for an entity already in the set, so the change
                    // filter can fire again without stacking the bonus.
                    if (!applied.Add(entity))
                        return;
                    var storageType = modifierComponent.Type;
                    // The cast truncates toward zero: 2.9 becomes 2 and -1.5 becomes -1.
                    var value = (int)modifierComponent.Value;
                    InventorySystem.Instance.GetStorage(storageType).ExtraCapacity += value;
                }).Run();
        }
    }
}
