/*
 * Shows the energy a production entity yields: the view counts as valid only when ProductionHelper
 * can report energy for the entity, and each refresh writes that number into the integer text.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Production;
using Oblelin.Game.UI;
using UnityEngine;

namespace Assets.Game.UI.Views.Production {

    public class ProductionEnergyOutputView : ViewUI<ProductionViewData> {

        [SerializeField]
        private IntegerTextTarget m_energyText;

        protected override bool IsValid(ProductionViewData data) {
            return base.IsValid(data) && ProductionHelper.TryGetProducedEnergy(data.Entity, out _);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken) {

            // When the lookup fails the text keeps the value it already had.
            if ( ProductionHelper.TryGetProducedEnergy(Data.Entity, out var energy) ) {
                m_energyText.Set(energy, process, instant);
            }
        }
    }
}
