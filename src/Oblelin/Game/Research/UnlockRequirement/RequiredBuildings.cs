/*
 * Unlock requirement met when every listed building config has at least one buildable object
 * counted for it. It also writes the configs' ids into a RequiresBuildingData buffer on a research
 * entity. Its event handle calls a listener whenever a listed building is constructed or removed,
 * so the requirement can be checked again.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Building;
using System;
using System.Collections.Generic;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// The purpose of this unlock requirement is to show that the research requires
    /// the existence of a building to be present to unlock.
    /// </summary>
    public struct RequiredBuildings
        : IUnlockRequirement
    {
        [SerializeField] BuildingConfig[] m_buildingRequirements;

        #region Interface
        public IReadOnlyCollection<BuildingConfig> BuildingRequirements => m_buildingRequirements;
        [SerializeField] private I2.Loc.LocalizedString m_descLockey;

        public I2.Loc.LocalizedString DescLockey => m_descLockey;

        /// <summary>
        /// An empty array gives a count of 0 here and makes AreRequirementsMet return true.
        /// </summary>
        public int RequirementCount => m_buildingRequirements.Length;
        #endregion

        public bool AreRequirementsMet()
        {
            foreach (BuildingConfig building in m_buildingRequirements)
            {
                // The check stops at the first config with no count. For example, with two configs
                // where the second has 0, the result is false.
                if (BasePlanningUtils.GetBuildableObjectNumByConfig(building) == 0)
                    return false;
            }

            return true;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
            // Each config adds one element holding its Id, in array order.
            DynamicBuffer<RequiresBuildingData> buildings = entityManager.AddBuffer<RequiresBuildingData>(entity);

            foreach (BuildingConfig building in m_buildingRequirements)
            {
                buildings.Add(new RequiresBuildingData
                {
                    Value = building.Id
                });
            }
        }

        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            // Lambdas in a struct method cannot capture this, so the array reference is copied to
            // a local, and both callbacks close over it.
            BuildingConfig[] requirements = m_buildingRequirements;

            return new UnlockRequirementEventHandle((Action listener) =>
            {
                Action<BuildingConstructData> constructedCallback = (BuildingConstructData data) =>
                {
                    // A config listed twice calls the listener twice for one event.
                    for (int i = 0; i < requirements.Length; i++)
                    {
                        if (requirements[i] != data.BuildingConfig)
                            continue;

                        listener?.Invoke();
                    }
                };

                EventBus.AddListener(BuildingEvents.ON_CONSTRUCTED, constructedCallback);

                Action<EntityConfig> removedCallback = (EntityConfig config) =>
                {
                    for (int i = 0; i < requirements.Length; i++)
                    {
                        if (requirements[i] != config)
                            continue;

                        listener?.Invoke();
                    }
                };

                EventBus.AddListener(BuildingEvents.REMOVED, removedCallback);

                // The returned action unsubscribes both callbacks. UnlockRequirementEventHandle
                // stores it and runs it on Release.
                return () =>
                {
                    EventBus.RemoveListener(BuildingEvents.ON_CONSTRUCTED, constructedCallback);
                    EventBus.RemoveListener(BuildingEvents.REMOVED, removedCallback);
                };
            });
        }
    }
}
