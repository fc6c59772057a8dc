/*
 * Sets the state dispatcher to the point's type and writes that type's localization term into a
 * text target each time the state updates.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;

using UnityEngine;

namespace Oblelin.Game.UI
{
    public class POITypeView : StateView<PointOfInterestData, PointOfInterestType>
    {
        [SerializeField]
        private TextTarget m_typeName = default;

        protected override void UpdateState(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            Dispatcher.SetState(Data.Config.Type);
            m_typeName.Set(Data.Config.Type.GetLocalizationTerm());
        }
    }
}
