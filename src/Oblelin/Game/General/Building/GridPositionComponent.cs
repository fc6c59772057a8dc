/*
 * Wraps an int2 grid cell as an ECS component, with implicit conversions both ways so a position
 * can be passed wherever an int2 or the component is expected.
 */
using Unity.Entities;
using Unity.Mathematics;

namespace Oblelin.Game.General.Building
{
    public struct GridPositionComponent : IComponentData
    {
        public int2 Value;
        
        public static implicit operator int2(GridPositionComponent gridPositionComponent)
        {
            return gridPositionComponent.Value;
        }
        
        public static implicit operator GridPositionComponent(int2 value)
        {
            return new GridPositionComponent
            {
                Value = value
            };
        }
    }
}
