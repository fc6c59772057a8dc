/*
 * Gives each entity passed to Execute an energy bank component, which EnergySystemGroup reads per
 * zone, and an empty ChangeEnergyStorageData buffer.
 */
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.GeneralECS.ZoneManagement;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Energy
{

[UpdateInGroup(typeof(InitializationSystemGroup))]
public partial class InitZoneEnergySystem : MainThreadSystemBase
{
    private void Execute(Entity entity)
    {
        // Added with default values, so stored amount starts at zero.
        EntityManager.AddComponent<ZoneEnergyBankComponent>(entity);
        EntityManager.AddBuffer<ChangeEnergyStorageData>(entity);
    }
}

}
