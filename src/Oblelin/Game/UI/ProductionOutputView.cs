/*
 * Lists the items held in a production entity's ResourceOutput buffer, with one entry view per
 * buffer element. A production whose entity lacks that buffer is treated as invalid.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game.CommonECS;
using Oblelin.Game.Item;
using Unity.Entities;

namespace Oblelin.Game.UI
{
    public class ProductionOutputView : DataListView<ProductionViewData, ItemQuantity, ViewUI<ItemQuantity>>
    {
        protected override bool AlwaysRefreshSetup => true;

        protected override void Setup(ViewUI<ItemQuantity> view, ItemQuantity data)
        {
            view.Setup(data);
        }

        /// <summary>
        /// ExtractData reads the buffer without checking for it, so validity also requires that the
        /// buffer exists.
        /// </summary>
        protected override bool IsValid(ProductionViewData data)
            => base.IsValid(data) && ECS.HasDynamicBuffer<ResourceOutput>(data.Entity);

        protected override IEnumerable<ItemQuantity> ExtractData(ProductionViewData source)
        {
            // Reads from the bound Data's entity, not from the source parameter.
            var buffer = ECS.GetDynamicBuffer<ResourceOutput>(Data.Entity);
            for (int i = 0; i < buffer.Length; i++)
            {
                // Each buffer element becomes an item quantity built from its Value and Amount.
                yield return new ItemQuantity(buffer[i].Value, buffer[i].Amount);
            }
        }
    }
}
