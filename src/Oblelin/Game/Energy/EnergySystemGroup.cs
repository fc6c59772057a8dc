/*
 * Answers per-zone energy questions for other code: what the zone's buildings produce and consume,
 * the resulting balance, the share of demand that can be met, and a summary grouped by building
 * config. Every query is narrowed to one zone through a shared-component filter that stays set on
 * the query after the call, so each method sets the filter again before reading. Wind and solar
 * output is scaled by values read from the current-day singleton. Consumption is reduced by a
 * research modifier. Stored energy comes from the bank component on the zone's own entity.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Oblelin.Engine.GeneralECS.ZoneManagement.SceneQueryRequest;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.Building;
using Oblelin.Game.Phase;
using Oblelin.Game.Research;
using Oblelin.Game.Weather;
using Game.General.Scripts.Energy;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Profiling;
using UnityEngine;

namespace Oblelin.Game.Energy
{

/// <summary>
/// Methods here compute figures on request; apart from changing query filters they change no state.
/// </summary>
[UpdateInGroup(typeof(SimulationSystemGroup))]
public class EnergySystemGroup : ComponentSystemGroup
{
    /// <summary>
    /// Matches zone entities; GetZoneEntity and TryGetZoneEntity narrow it to one zone and expect a
    /// single match.
    /// </summary>
    private EntityQuery m_zoneEntityQuery;
    /// <summary>
    /// Consumers count only when they carry ConnectedBuildingComponent, with no HQ alternative as
    /// there is for solar, wind, pure and bank queries.
    /// </summary>
    private EntityQuery m_energyConsumerQuery;

    private EntityQuery m_energySolarProducerQuery;
    private EntityQuery m_energyWindProducerQuery;
    private EntityQuery m_energyFuelProducerQuery;
    private EntityQuery m_energyPureProducerQuery;
    private EntityQuery m_energyBankQuery;

    /// <summary>
    /// Upper bound for GetZoneEnergySupplyRate, so surplus production never reports more than full
    /// supply.
    /// </summary>
    private const float MAX_ENERGY_SUPPLY_RATE = 1f;

    protected override void OnCreate()
    {
        base.OnCreate();
        // Queries are built once and reused by every call; only their zone filters change
        // afterwards.
        CreateQueries();
    }

    private void CreateQueries()
    {
        m_zoneEntityQuery = EntityManager.CreateEntityQuery(
            ComponentType.ReadOnly<ZoneEntityComponent>(),
            ComponentType.ReadOnly<ZoneComponent>());

        m_energyConsumerQuery = EntityManager.CreateEntityQuery(
            ComponentType.ReadOnly<EnergyConsumerComponent>(),
            ComponentType.ReadOnly<ZoneComponent>(),
            ComponentType.ReadOnly<ConnectedBuildingComponent>());

        // Fuel producers, like consumers, need ConnectedBuildingComponent.
        m_energyFuelProducerQuery = EntityManager.CreateEntityQuery(
            ComponentType.ReadOnly<EnergyProducerComponent>(),
            ComponentType.ReadOnly<FuelEnergyComponent>(),
            ComponentType.ReadOnly<ZoneComponent>(),
            ComponentType.ReadOnly<ConnectedBuildingComponent>());

        // The Any list lets an HQ building count even when it lacks ConnectedBuildingComponent.
        m_energySolarProducerQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new[]
            {
                ComponentType.ReadOnly<EnergyProducerComponent>(),
                ComponentType.ReadOnly<SolarEnergyComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            },
            Any = new[]
            {
                ComponentType.ReadOnly<ConnectedBuildingComponent>(),
                ComponentType.ReadOnly<HQBuildingComponent>()
            }
        });
        
        m_energyWindProducerQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new[]
            {
                ComponentType.ReadOnly<EnergyProducerComponent>(),
                ComponentType.ReadOnly<WindEnergyComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            },
            Any = new[]
            {
                ComponentType.ReadOnly<ConnectedBuildingComponent>(),
                ComponentType.ReadOnly<HQBuildingComponent>()
            }
        });

        m_energyPureProducerQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new[]
            {
                ComponentType.ReadOnly<EnergyProducerComponent>(),
                ComponentType.ReadOnly<PureEnergyComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            },
            Any = new[]
            {
                ComponentType.ReadOnly<ConnectedBuildingComponent>(),
                ComponentType.ReadOnly<HQBuildingComponent>()
            }
        });
        
        m_energyBankQuery = EntityManager.CreateEntityQuery(new EntityQueryDesc()
        {
            All = new[]
            {
                ComponentType.ReadOnly<EnergyBankComponent>(),
                ComponentType.ReadOnly<ZoneComponent>()
            },
            Any = new[]
            {
                ComponentType.ReadOnly<ConnectedBuildingComponent>(),
                ComponentType.ReadOnly<HQBuildingComponent>()
            }
        });
    }

    /// <summary>
    /// Builds the summary by running the producer and bank queries itself instead of calling
    /// GetTotalProducedEnergy, so the per-config figures and TotalProduction come from the same
    /// loops.
    /// </summary>
    public EnergyOverview GetOverview(ConfigId zoneId)
    {
        var overview = new EnergyOverview();

        // Keyed by building config, so buildings sharing a config merge into one entry; wind and
        // solar share this map.
        var producers = new Dictionary<BuildingConfig, EnergyOverview.EnergyProducerOverview>();
        var storageBuildings = new Dictionary<BuildingConfig, EnergyOverview.EnergyProducerOverview>();

        // Day modifiers are read once and applied to every wind and solar producer below.
        var windModifier = GetCurrentDayData<WindEnergyProductionComponent>().Value;
        var solarModifier = GetCurrentDayData<SolarEnergyProductionComponent>().Value;
        
        var totalProduction = 0;
        
        // The filter must be set before ToEntityArray reads the query.
        m_energyWindProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zoneId });
        // The using block disposes the temporary entity array.
        using (var entities = m_energyWindProducerQuery.ToEntityArray(Allocator.Temp))
        {
            for(int i = 0; i < entities.Length; i++)
            {
                var config = entities[i].GetConfig<BuildingConfig>();

                // A config seen for the first time starts with zero count and production.
                if (!producers.TryGetValue(config, out var producer))
                {
                    producer = new EnergyOverview.EnergyProducerOverview();
                }

                producer.Count++;
                // Truncated per building: output 15 with modifier 0.5 gives 7, so two such
                // turbines report 14, not 15.
                var windProductionValue = (int)(entities[i].Get<EnergyProducerComponent>().Value * windModifier);
                producer.Production += windProductionValue;
                
                // Assigning back adds new configs and stores the updated entry whether the
                // overview type is a class or a struct.
                producers[config] = producer;
                totalProduction += windProductionValue;
            }
        }
        
        m_energySolarProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zoneId });
        using (var entities = m_energySolarProducerQuery.ToEntityArray(Allocator.Temp))
        {
            for(int i = 0; i < entities.Length; i++)
            {
                var config = entities[i].GetConfig<BuildingConfig>();

                if (!producers.TryGetValue(config, out var producer))
                {
                    producer = new EnergyOverview.EnergyProducerOverview();
                }

                producer.Count++;
                // Same per-building truncation as wind, which matches GetTotalProducedSolarEnergy.
                var solarProductionValue = (int)(entities[i].Get<EnergyProducerComponent>().Value * solarModifier);
                producer.Production += solarProductionValue;
                
                producers[config] = producer;
                totalProduction += solarProductionValue;
            }
        }
        
        m_energyFuelProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zoneId });
        using (var entities = m_energyFuelProducerQuery.ToEntityArray(Allocator.Temp))
        {
            for(int i = 0; i < entities.Length; i++)
            {
                var config = entities[i].GetConfig<BuildingConfig>();
                var productionValue = entities[i].Get<EnergyProducerComponent>().Value;

                // Fuel producers with zero or negative output add neither to the count nor to the
                // total; GetTotalProducedFuelEnergy has no such check.
                if (productionValue <= 0)
                {
                    continue;
                }

                if (!producers.TryGetValue(config, out var producer))
                {
                    producer = new EnergyOverview.EnergyProducerOverview();
                }

                producer.Count++;
                producer.Production += productionValue;
                producers[config] = producer;
                totalProduction += productionValue;
            }
        }
        
        m_energyPureProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zoneId });
        using (var entities = m_energyPureProducerQuery.ToEntityArray(Allocator.Temp))
        {
            for(int i = 0; i < entities.Length; i++)
            {
                var config = entities[i].GetConfig<BuildingConfig>();
                var productionValue = entities[i].Get<EnergyProducerComponent>().Value;

                // Pure producers follow the same rule, and GetTotalProducedPureEnergy likewise
                // sums every value.
                if (productionValue <= 0)
                {
                    continue;
                }

                if (!producers.TryGetValue(config, out var producer))
                {
                    producer = new EnergyOverview.EnergyProducerOverview();
                }

                producer.Count++;
                producer.Production += productionValue;
                producers[config] = producer;
                totalProduction += productionValue;
            }
        }
        
        m_energyBankQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zoneId });
        using (var entities = m_energyBankQuery.ToEntityArray(Allocator.Temp))
        {
            for(int i = 0; i < entities.Length; i++)
            {
                var config = entities[i].GetConfig<BuildingConfig>();

                if (!storageBuildings.TryGetValue(config, out var storageBuilding))
                {
                    storageBuilding = new EnergyOverview.EnergyProducerOverview();
                }

                storageBuilding.Count++;
                // Storage values are summed into the Production field of the same overview type
                // used for producers.
                var energyStorageValue = entities[i].Get<EnergyStorageComponent>().Value;
                storageBuilding.Production += energyStorageValue;
                storageBuildings[config] = storageBuilding;
            }
        }

        // The result is ignored: with no matching zone entity the bank stays default, so the three
        // storage figures below report zero.
        TryGetZoneEnergyBank(zoneId, out var energyBank);
        
        overview.StorageBuildings = storageBuildings;
        overview.Producers = producers;
        overview.TotalProduction = totalProduction;
        overview.Consumption = GetTotalConsumedEnergy(zoneId);
        // The zone filter set before the bank loop is still on the query, so only this zone's
        // banks are counted.
        overview.StorageCount = m_energyBankQuery.CalculateEntityCount();
        overview.StoredEnergy = energyBank.StoredAmount;
        overview.StorageUsed = energyBank.StorageUsed;
        overview.StorageCapacity = energyBank.StorageSize;

        return overview;
    }
    
    /// <summary>
    /// Sums consumer values as float, removes the research modifier's fraction, then truncates.
    /// Example: consumers of 30 and 20 with modifier 0.2 give 50 − 10 = 40; a modifier of 1 gives
    /// 0.
    /// </summary>
    public int GetTotalConsumedEnergy(ConfigId zone)
    {
        var energyConsumption = 0f;

        m_energyConsumerQuery.SetSharedComponentFilter(new ZoneComponent(){Zone = zone});
        // Reads only component values, since entities are not needed for a total.
        var energyConsumerList = m_energyConsumerQuery.ToComponentDataArray<EnergyConsumerComponent>(Allocator.Temp);

        for (var i = 0; i < energyConsumerList.Length; i++)
        {
            energyConsumption += energyConsumerList[i].Value;
        }

        // Disposed explicitly before the modifier step, because this array is not wrapped in a
        // using block.
        energyConsumerList.Dispose();

        var modifier = ResearchEffectGetter<EnergyConsumptionModifierComponent>.GetModifier();

        energyConsumption -= energyConsumption * modifier;
        return (int)energyConsumption;
    }

    /// <summary>
    /// Each helper truncates per producer, so this total can be lower than summing unrounded
    /// values.
    /// </summary>
    public int GetTotalProducedEnergy(ConfigId zone)
    {
        return GetTotalProducedSolarEnergy(zone) + GetTotalProducedWindEnergy(zone) + GetTotalProducedFuelEnergy(zone) + GetTotalProducedPureEnergy(zone);
    }

    /// <summary>
    /// Positive means surplus and negative a deficit; both terms are already truncated.
    /// </summary>
    public int GetEnergyBalance(ConfigId zone)
    {
        return GetTotalProducedEnergy(zone) - GetTotalConsumedEnergy(zone);
    }

    private int GetTotalProducedSolarEnergy(ConfigId zone)
    {
        var energyProduction = 0;

        var solarModifier = GetCurrentDayData<SolarEnergyProductionComponent>().Value;

        m_energySolarProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zone });
        var energySolarProducerList = m_energySolarProducerQuery.ToComponentDataArray<EnergyProducerComponent>(Allocator.Temp);

        for (var i = 0; i < energySolarProducerList.Length; i++)
        {
            // Truncation per producer: values 15 and 15 with modifier 0.5 give 7 + 7 = 14.
            energyProduction += (int)(energySolarProducerList[i].Value * solarModifier); 
        }

        energySolarProducerList.Dispose();
        return energyProduction;
    }
    
    private int GetTotalProducedWindEnergy(ConfigId zone)
    {
        var energyProduction = 0;

        var windModifier = GetCurrentDayData<WindEnergyProductionComponent>().Value;
        
        m_energyWindProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zone });
        var energyWindProducerList = m_energyWindProducerQuery.ToComponentDataArray<EnergyProducerComponent>(Allocator.Temp);
        
        for (var i = 0; i < energyWindProducerList.Length; i++)
        {
            energyProduction += (int)(energyWindProducerList[i].Value * windModifier); 
        }

        energyWindProducerList.Dispose();
        return energyProduction;
    }

    /// <summary>
    /// Counts every fuel producer, including zero or negative values that GetOverview leaves out.
    /// </summary>
    private int GetTotalProducedFuelEnergy(ConfigId zone)
    {
        var energyProduction = 0;
        
        m_energyFuelProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zone });
        var energyFuelProducerList = m_energyFuelProducerQuery.ToComponentDataArray<EnergyProducerComponent>(Allocator.Temp);
        
        for (var i = 0; i < energyFuelProducerList.Length; i++)
        {
            energyProduction += energyFuelProducerList[i].Value; 
        }

        energyFuelProducerList.Dispose();
        return energyProduction;
    }
    
    private int GetTotalProducedPureEnergy(ConfigId zone)
    {
        var energyProduction = 0;
        
        m_energyPureProducerQuery.SetSharedComponentFilter(new ZoneComponent() { Zone = zone });
        var energyPureProducerList = m_energyPureProducerQuery.ToComponentDataArray<EnergyProducerComponent>(Allocator.Temp);
        
        for (var i = 0; i < energyPureProducerList.Length; i++)
        {
            energyProduction += energyPureProducerList[i].Value; 
        }

        energyPureProducerList.Dispose();
        return energyProduction;
    }
    
    /// <summary>
    /// Returns the fraction of consumption that production plus stored energy can cover. Example:
    /// consumption 100, production 60, stored 25 gives a shortfall of 40, extra 25 and a rate of
    /// 0.85; production 150 gives 1.5, capped to 1. The bank is only read, not drawn down.
    /// </summary>
    public float GetZoneEnergySupplyRate(ConfigId zone)
    {
        // GetZoneEntity throws unless the zone has exactly one zone entity, and this runs before
        // the zero-consumption return.
        var zoneEntity = GetZoneEntity(zone);
        var energyBankComponent = EntityManager.GetComponentData<ZoneEnergyBankComponent>(zoneEntity);

        var storageRequirement = 0;
        var consumption = GetTotalConsumedEnergy(zone);
        var energyProduction = GetTotalProducedEnergy(zone);

        // Avoids division by zero: a zone with no demand counts as fully supplied.
        if (consumption <= 0)
        {
            return MAX_ENERGY_SUPPLY_RATE;
        }

        // Only a deficit draws on storage; with surplus the requirement stays 0.
        if (energyProduction < consumption)
        {
            storageRequirement = consumption - energyProduction;
        }

        // Storage covers at most the shortfall and at most what is stored.
        var extraPower = math.min(storageRequirement, energyBankComponent.StoredAmount);

        return math.min((float)(energyProduction + extraPower) / consumption, MAX_ENERGY_SUPPLY_RATE);
    }

    /// <summary>
    /// Throws like GetZoneEntity when the zone entity is missing; TryGetZoneEnergyBank does not
    /// throw.
    /// </summary>
    public ZoneEnergyBankComponent GetZoneEnergyBank(ConfigId zone)
    {
        var zoneEntity = GetZoneEntity(zone);
        return EntityManager.GetComponentData<ZoneEnergyBankComponent>(zoneEntity);
    }

    public bool TryGetZoneEntity(ConfigId zone, out Entity entity)
    {
        m_zoneEntityQuery.SetSharedComponentFilter(new ZoneComponent(){Zone = zone});
        // Returns false unless the filtered query matches exactly one entity.
        return m_zoneEntityQuery.TryGetSingletonEntity(out entity);
    }
    
    public bool TryGetZoneEnergyBank(ConfigId zone, out ZoneEnergyBankComponent energyBank)
    {
        if (TryGetZoneEntity(zone, out var zoneEntity))
        {
            energyBank = EntityManager.GetComponentData<ZoneEnergyBankComponent>(zoneEntity);
            return true;
        }

        // On failure the caller gets a zeroed bank, which GetOverview relies on.
        energyBank = default(ZoneEnergyBankComponent);
        return false;
    }

    public Entity GetZoneEntity(ConfigId zone)
    {
        m_zoneEntityQuery.SetSharedComponentFilter(new ZoneComponent(){Zone = zone});
        return m_zoneEntityQuery.GetSingletonEntity();
    }
    
    /// <summary>
    /// Reads component T from the entity holding CurrentDayComponent; that singleton must exist
    /// once and carry T.
    /// </summary>
    private T GetCurrentDayData<T>() where T : struct, IComponentData
    {
        var singleton = GetSingletonEntity<CurrentDayComponent>();
        var component = EntityManager.GetComponentData<T>(singleton);
        return component;
    }
}

}
