/*
 * ECS component holding a visitor's spent money as an int.
 */
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public struct SpentMoneyComponent : IComponentData
    {
        public int Value;
    }
}
