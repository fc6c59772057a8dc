/*
 * Shows an item quantity as an integer and hides the target when the quantity is zero or less.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class ItemCountView : ViewUI<ItemQuantity>
    {
        [SerializeField] IntegerTextTarget m_target = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_target.SetEnable(Data.Quantity > 0);
            // The value is set even while the target is hidden.
            m_target.Set(Data.Quantity, process, instant);
        }
    }
}
