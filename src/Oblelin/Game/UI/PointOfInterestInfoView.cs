/*
 * Shows the point of interest's localized name and description from its config, writing both text
 * targets each time the view refreshes.
 */
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class PointOfInterestInfoView : ViewUI<Game.WorldMap.PointOfInterestData>
    {
        [SerializeField]      
        private TextTarget m_name;

        [SerializeField]
        private TextTarget m_description;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_name.Set(Data.Config.LocalizedName);
            m_description.Set(Data.Config.Description);
        }
    }
}
