/*
 * Holds an entity's happiness as a single integer Value.
 */
using Unity.Entities;

namespace Oblelin.Engine.GeneralECS.Common
{
    public struct HappinessComponent : IComponentData
    {
        public int Value;
    }
}
