/*
 * Dynamic buffer element listing wished items by config id; Item looks up the ItemConfig in
 * ObjectDatabase on every access.
 */
#region

using Unity.Entities;
using Oblelin.Engine.Database;
using Oblelin.Game.Item;

#endregion

namespace Oblelin.Game.Visitor
{
    #region

    public struct VisitorWishListElementData : IBufferElementData
    {
        public ConfigId Id;

        public ItemConfig Item => ObjectDatabase.Instance.GetObject<ItemConfig>(Id);
    }

    #endregion
}
