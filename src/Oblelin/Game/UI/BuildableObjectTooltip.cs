/*
 * Fills a tooltip for a buildable object. It shows name, description, item cost, foundation cost,
 * construction count, electricity and unlock requirements, and sends matching state bits through
 * the dispatcher. OnDataSet runs the setup steps in turn. Entity configs get foundation cost from
 * their footprint, plus the limit, electricity and requirement sections. Other data lists its
 * required items in the foundation cost view and does not re-dispatch those other states.
 * OnDisable clears every state bit so nothing carries over to the next display.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.BaseCamp.BasePlanning;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.Building;
using Oblelin.Game.Energy;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using UnityEngine;
using Foundation = Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Oblelin.Game.UI
{
    public class BuildableObjectTooltip
        : DataWidget<IBuildableObjectInfo>,
            IUICustomEventProvider,
            IUIEventProvider
    {
        [SerializeField]
        private TextTarget m_name;

        [SerializeField]
        private TextTarget m_description;

        [SerializeField]
        private TextTarget m_buildingCountText;

        [SerializeField]
        private ListView m_resourceView;

        [SerializeField]
        private ListView m_foundationCostView;

        [SerializeField]
        private ItemCostUI m_itemCostPrefab;

        [SerializeField]
        private TooltipRequirementView m_requirementsView;

        [SerializeField]
        private NumberTarget m_electricityValueText;

        [SerializeField]
        private GameObject m_electricityGroup;

        /// <summary>
        /// The State enum type is cached once and returned as the extra event set for the
        /// dispatcher.
        /// </summary>
        private static readonly Type _additionalEvents = typeof(State);
        public Type AdditionalEvents => _additionalEvents;

        protected override void OnDataSet(IBuildableObjectInfo data)
        {
            SetupInfo(data.GeneralInfo.Name, data.GeneralInfo.Description);
            SetupRequiredResources(data.BuildableObjectInfo.RequiredItems);
            // Foundation cost, limits, electricity and requirements need an entity config's
            // components and id.
            if (data is EntityConfig config)
            {
                SetupBuildingFoundationCost(config);
                SetupLimitCount(data.BuildableObjectInfo, config);
                SetupElectricityCost(config);
                SetupRequirements(data, config);
            }
            else
            {
                // Without an entity config, the object's own required items are shown in the
                // foundation cost list. This happens even though the same items were already
                // listed in the resource view.
                var requiredItems = data.BuildableObjectInfo.RequiredItems;
                m_foundationCostView.gameObject.SetActive(requiredItems.Count > 0);
                m_foundationCostView.Clear();
                for (int i = 0; i < requiredItems.Count; i++)
                {
                    m_foundationCostView
                        .Add<ItemCostUI>(m_itemCostPrefab)
                        .Setup(new ItemQuantity(requiredItems[i].Config, requiredItems[i].Quantity));
                }
            }
            // Sent after the branch. It is true only for FoundationConfig data.
            m_dispatcher.Dispatch((UIEventMask)State.IsFoundation, data is FoundationConfig);
        }

        /// <summary>
        /// No listeners or pooled state are held here, so release has nothing to undo.
        /// </summary>
        protected override void OnDataRelease(IBuildableObjectInfo data) { }

        /// <summary>
        /// Works out the foundations a building needs: footprint cells plus an entrance strip,
        /// times the per-foundation cost of normal ground foundation.
        /// </summary>
        private void SetupBuildingFoundationCost(EntityConfig data)
        {
            data.TryGetComponentData(out ObjectSizeComponent objectSizeComponent);
            data.TryGetComponentData(out BuildingEntranceComponent buildingEntranceComponent);

            // Size is divided by 4 with integer division, so any remainder is dropped. An 8 by 12
            // size becomes 2 by 3.
            int2 objectSize = objectSizeComponent.Value;
            objectSize.x /= 4;
            objectSize.y /= 4;

            // An entrance on the top or bottom spans the width, and one on the left or right spans
            // the height. Any other direction adds nothing.
            var entranceLength =
                buildingEntranceComponent.Direction switch
                {
                    Direction.Bottom => objectSize.x,
                    Direction.Top => objectSize.x,
                    Direction.Right => objectSize.y,
                    Direction.Left => objectSize.y,
                    _ => 0,
                };

            var requiredItemDict =
                Singleton<FoundationCostPair>.Instance.GetRequiredItemsByType(
                    Foundation.FoundationType.Normal,
                    Foundation.TerrainType.Ground
                );

            // With no cost entries for this foundation type, the whole section is hidden.
            if (requiredItemDict.Count < 1)
            {
                m_foundationCostView.gameObject.SetActive(false);
                return;
            }
            m_foundationCostView.gameObject.SetActive(true);
            m_foundationCostView.Clear();

            // For a 2 by 3 footprint with a bottom entrance, this is 6 + 2 = 8. A cost of 5 per
            // foundation for an item then shows 40.
            var totalFoundationCount =
                (objectSize.x * objectSize.y) + entranceLength;

            // Update foundation count UI
            foreach (var (type, requiredAmount) in requiredItemDict)
            {
                var item = m_foundationCostView.Add<ItemCostUI>(m_itemCostPrefab);
                item.Setup(new ItemQuantity(type, requiredAmount * totalFoundationCount));
            }
        }

        private void SetupInfo(
            I2.Loc.LocalizedString name,
            I2.Loc.LocalizedString description
        )
        {
            m_name.Set(name);
            m_description.Set(description);
        }

        /// <summary>
        /// Rebuilds the item cost list and flags InsufficientResources when the warehouse cannot
        /// cover every listed quantity.
        /// </summary>
        private void SetupRequiredResources(
            IReadOnlyCollection<ItemQuantity> requiredItems
        )
        {
            // The list is cleared before the early visibility choice, so an empty cost leaves no
            // stale rows behind the hidden view.
            m_resourceView.Clear();
            var hasResource = Singleton<InventorySystem>
                .Instance.GetStorage(StorageType.Warehouse)
                .Has(requiredItems);

            m_dispatcher.Dispatch((UIEventMask)State.InsufficientResources, !hasResource);

            if (requiredItems.Count > 0)
            {
                m_resourceView.gameObject.SetActive(true);

                // Update icons and resource needed UI
                foreach (var itemQuantity in requiredItems)
                {
                    var item = m_resourceView.Add<ItemCostUI>(m_itemCostPrefab);
                    item.Setup(itemQuantity);
                }
            }
            else
            {
                m_resourceView.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the requirement list only while the object is locked. The lock check uses the
        /// config's id.
        /// </summary>
        private void SetupRequirements(IBuildableObjectInfo info, EntityConfig config)
        {
            var isAvailable = info.UnlockRequirements.AreAllRequirementsMet(config.Id);

            m_dispatcher.Dispatch((UIEventMask)State.Locked, !isAvailable);

            if (isAvailable)
            {
                m_requirementsView.HideInstant();
            }
            else
            {
                m_requirementsView.ShowInstant();
                m_requirementsView.Setup(info.UnlockRequirements);
            }
        }

        /// <summary>
        /// Shows the building's power figure: consumption as a negative number, production as a
        /// positive one.
        /// </summary>
        private void SetupElectricityCost(EntityConfig config)
        {
            int value = 0;
            bool isConsumer = false;
            bool isProducer = false;
            // When a config has both components, the consumer wins and the producer flag stays
            // false.
            if (config.TryGetComponentData(out EnergyConsumerComponent energyConsumerComponent))
            {
                isConsumer = true;
                // A consumption of 5 shows as -5.
                value = -energyConsumerComponent.Value;
            }
            else if (config.TryGetComponentData(out EnergyProducerComponent efcomp))
            {
                isProducer = true;
                value = efcomp.Value;
            }

            m_dispatcher.Dispatch((UIEventMask)State.ElectricityProducer, isProducer);
            m_dispatcher.Dispatch((UIEventMask)State.ElectricityConsumer, isConsumer);
            m_electricityValueText.Set(value);
            // A value of 0 hides the group. This covers no component and a component whose value
            // is zero.
            m_electricityGroup.SetActive(value != 0);
        }

        /// <summary>
        /// Shows the placed count over the limit and flags whether the cap is reached.
        /// </summary>
        private void SetupLimitCount(BuildableObjectInfo info, EntityConfig config)
        {
            var activeAmount = BasePlanningUtils.GetBuildableObjectNumByConfig(config);
            var maxAmount = info.ConstructionLimit;
            // isLimited is true when the limit is 0 or less, and that value is what drives
            // NoConstructionLimit.
            var isLimited = info.ConstructionLimit <= 0;
            // With a limit of 3 and 3 placed, this is true. Any limit of 0 or less keeps it false.
            var hasReachedMaxAmount = !isLimited && activeAmount >= maxAmount;

            // With no positive limit, the text still shows the raw limit, for example "2/0".
            m_buildingCountText.Set($"{activeAmount}/{maxAmount}");

            m_dispatcher.Dispatch((UIEventMask)State.NoConstructionLimit, isLimited);
            m_dispatcher.Dispatch((UIEventMask)State.MaxLimitReached, hasReachedMaxAmount);
        }

        /// <summary>
        /// Each state is its own bit from bit 20 up. OnDisable walks all of them to reset them.
        /// </summary>
        private enum State
        {
            IsFoundation = 1 << 20,
            InsufficientResources = 1 << 21,
            NoConstructionLimit = 1 << 22,
            MaxLimitReached = 1 << 23,
            Locked = 1 << 24,
            ElectricityProducer = 1 << 25,
            ElectricityConsumer = 1 << 26,
        }

        /// <summary>
        /// Clears every state bit so a later display does not start with flags from this one.
        /// </summary>
        private void OnDisable()
        {
            foreach (var state in EnumTraits<State>.IntValues)
            {
                m_dispatcher.Dispatch((UIEventMask)state, false, true);
            }
        }
    }
}
