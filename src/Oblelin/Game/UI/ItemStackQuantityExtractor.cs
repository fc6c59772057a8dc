/*
 * Forwards the quantity data of an item stack to every receiver in a serialized list, passing
 * along the same animation process, instant flag and cancellation token.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Item;

#pragma warning disable 0649
#pragma warning disable 0169

namespace Oblelin.Game.UI
{
    public class ItemStackQuantityExtractor : ViewUI<ItemStackInstance>
    {
        [UnityEngine.SerializeField] DataReceiver<ItemQuantity>[] m_quantityViews = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // The array is viewed through the interface array type so that the array Setup call
            // applies to it.
            ISetupable<ItemQuantity>[] setupables = m_quantityViews;
            setupables.Setup(Data.QuantityData, process, instant, cancellationToken);
        }
    }
}
