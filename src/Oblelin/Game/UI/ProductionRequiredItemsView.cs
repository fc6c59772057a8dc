/*
 * Lists the items a production's config requires, initializing the item data list again on every
 * refresh.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ProductionRequiredItemsView : ViewUI<ProductionViewData>
    
    {
        [SerializeField]
        private DataList<ItemQuantity, DataReceiver<ItemQuantity>> m_itemList;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_itemList.Initialize(Data.Config.RequiredItems, 3);
        }
    }
}
