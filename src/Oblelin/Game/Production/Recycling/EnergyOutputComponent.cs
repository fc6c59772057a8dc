/*
 * Config-driven energy output amount for a recycling entity.
 */
using Unity.Entities;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Production.Recycling
{
    public struct EnergyOutputComponent : IConfigComponentData
    {
        public int Value;
    }
}
