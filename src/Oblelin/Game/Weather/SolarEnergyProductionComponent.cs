/*
 * ECS component holding a float solar energy production value.
 */
using Unity.Entities;

namespace Oblelin.Game.Weather
{
    public struct SolarEnergyProductionComponent : IComponentData
    {
        public float Value;
    }
}
