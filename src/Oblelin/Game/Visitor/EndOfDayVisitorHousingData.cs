/*
 * Buffer element recording a visitor's house, room and price for the end of the day.
 */
using Unity.Entities;

namespace Oblelin.Game.Visitor
{
    public struct EndOfDayVisitorHousingData : IBufferElementData
    {
        public Entity House;
        public Entity Room;
        public Entity Visitor;
        public ulong Price;
    }
}
