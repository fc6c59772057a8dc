/*
 * Displays an ItemStackInstance on each refresh by handing its QuantityData, with the animation
 * process, instant flag and cancellation token, to the item view dispatcher.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using System.Threading;
using UnityEngine;

namespace Oblelin.Game.UI
{

    public class ItemStackInstanceViewUI : ViewUI<ItemStackInstance>
    {
        [SerializeField]
        ItemViewDispatcher m_itemViewDispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
           m_itemViewDispatcher.Setup(Data.QuantityData, process, instant, cancellationToken);
        }
    }
}
