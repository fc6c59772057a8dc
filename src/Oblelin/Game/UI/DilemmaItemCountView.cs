/*
 * Shows an item quantity from a dilemma outcome as signed text.
 */
using Oblelin.Game.Item;
using Oblelin.Engine.UI;


using UnityEngine;

using System.Threading;

namespace Oblelin.Game.UI
{
    public class DilemmaItemCountView : ViewUI<ItemQuantity>
    {
        [SerializeField] private TextTarget m_target;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // Positive amounts read "+ 5", while zero and below take the minus branch with the
            // sign removed, so -3 reads "- 3" and 0 reads "- 0".
            m_target.Set(Data.Quantity > 0? $"+ {Data.Quantity}": $"- {Data.Quantity * -1}");
        }
    }
}
