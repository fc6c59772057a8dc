/*
 * Asset that defines one production type and sets up its entity. It stores the amount of
 * production required, the items consumed and produced, unlock requirements, a boost cost and
 * several flags. InitializeEntity adds a ProductionProgressComponent, plus one ResourceInput per
 * required item and one ResourceOutput per result item. Those buffers are among the components
 * that ProductionCompleteSystem's query requires. Result items are read through the virtual
 * ResultItems property, so a subclass can change what gets produced.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Oblelin.Game.Production.Recycling;
using Oblelin.Game.Research.UnlockRequirement;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Production
{
    [CreateAssetMenu(fileName = "ProductionConfig", menuName = "Oblelin/Config/Production")]
    public class ProductionConfig : EntityConfig
    {
        /// <summary>
        /// Copied into both DefaultRequired and Required when the entity is initialised.
        /// </summary>
        [SerializeField] private int m_requiredProduction;
        /// <summary>
        /// Items required to start this production
        /// </summary>
        [SerializeField] private List<ItemQuantity> m_requiredItems;
        /// <summary>
        /// Items to be produced once this production is done
        /// </summary>
        [SerializeField] private List<ItemQuantity> m_resultItems;
        /// <summary>
        /// Unlock requirements for this production to be unlocked
        /// </summary>
        [SerializeField] private UnlockRequirements m_unlockRequirements;
        /// <summary>
        /// Defaults to 1 for newly created assets.
        /// </summary>
        [SerializeField] private uint m_boostCost = 1;
        /// <summary>
        /// Can this production be disassembled into the resources used for building this production.
        /// </summary>
        [SerializeField] private bool m_canBeDisassembled;
        /// <summary>
        /// Can this production be salvaged into resources
        /// </summary>
        [SerializeField] private bool m_canBeSalvaged;
        [SerializeField] private bool m_hideIfLocked;
        
        private const string PRODUCTION_NAME = "Production[{0}]";
        
        public int RequiredProduction => m_requiredProduction;

        /// <summary>
        /// Read-only wrapper over the serialized list, so callers cannot add or remove required
        /// items through it.
        /// </summary>
        public IReadOnlyList<ItemQuantity> RequiredItems => m_requiredItems.AsReadOnly();

        /// <summary>
        /// Virtual, and used by both HasResultItems and InitializeEntity, so an override changes
        /// both what is reported and what ResourceOutput receives.
        /// </summary>
        public virtual List<ItemQuantity> ResultItems => m_resultItems;

        public bool HasResultItems => ResultItems.Count > 0;

        /// <summary>
        /// Indexes element 0 directly, so it throws when the list is empty. Check HasResultItems
        /// first.
        /// </summary>
        public ItemQuantity FirstResultItem => ResultItems[0];

        public UnlockRequirements UnlockRequirements => m_unlockRequirements;

        public bool CanBeDisassembled => m_canBeDisassembled;
        
        public bool CanBeSalvaged => m_canBeSalvaged;
        
        public override void InitializeEntity(Entity entity)
        {
            base.InitializeEntity(entity);

            // Progress starts from zero. For example, with m_requiredProduction = 50, you get
            // DefaultRequired = 50, Required = 50 and Current = 0.
            var productionComponent = new ProductionProgressComponent()
            {
                DefaultRequired = m_requiredProduction,
                Required = m_requiredProduction,
                Current = 0
            };

            EntityManager.AddComponentData(entity, productionComponent);

            // Builds one ResourceInput per entry of m_requiredItems, in list order, copying the
            // item ID, quantity and level. This reads the field directly, not the RequiredItems
            // property.
            var resourceInputBuffer = EntityManager.AddBuffer<ResourceInput>(entity);

            foreach (var item in m_requiredItems)
            {
                resourceInputBuffer.Add(new ResourceInput()
                {
                    Value = item.ItemID,
                    Amount = item.Quantity,
                    Level = item.Level
                });
            }
            
            var resourceOutputBuffer = EntityManager.AddBuffer<ResourceOutput>(entity);
            
            // Goes through ResultItems rather than m_resultItems, so an overriding config's result
            // list determines the ResourceOutput entries.
            foreach (var item in ResultItems)
            {
                resourceOutputBuffer.Add(new ResourceOutput()
                {
                    Value = item.ItemID,
                    Amount = item.Quantity,
                    Level = item.Level
                });
            }
        }

        /// <summary>
        /// True when the HasComponentData check reports an EnergyOutputComponent for this config.
        /// </summary>
        public bool CanProduceEnergy => this.HasComponentData<EnergyOutputComponent>();

        public bool HideIfLocked => m_hideIfLocked;

        public uint BoostCost => m_boostCost;
    }
}
