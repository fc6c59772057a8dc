/*
 * Sets the linked dispatcher's state to the item type from the item config, so UI states keyed on
 * ItemType can react to it.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemTypeView : ViewUI<ItemQuantity>, IUIEnumEventProvider<ItemType>
    {
        [SerializeField] UIEventDispatcher m_dispatcher = null;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The returned animation is added to the shared process rather than dropped.
            process.Add(m_dispatcher.SetState(Data.Config.ItemType, instant, cancellationToken));
        }
    }
}
