/*
 * Buffer element holding one int change in spent money.
 */
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public struct SpentMoneyChangeData : IBufferElementData
    {
        public int Value;
    }
}
