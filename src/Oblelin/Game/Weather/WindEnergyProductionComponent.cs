/*
 * ECS component holding a float wind energy production value.
 */
using Unity.Entities;

namespace Oblelin.Game.Weather
{
    public struct WindEnergyProductionComponent : IComponentData
    {
        public float Value;
    }
}
