using Oblelin.Engine.Database;

namespace Oblelin.Game.Item
{
    //For use in Blittable code
    public struct ItemQuantityBlittable
    {
        /// <summary>
        /// Plain ConfigId plus int, so the struct can be used inside blittable job or ECS data.
        /// </summary>
        public ConfigId Id;
        public int Quantity;
    }
}
