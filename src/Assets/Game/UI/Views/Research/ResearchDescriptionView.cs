/*
 * Fills a text target with the description from the research config's general info on every
 * refresh, with no validity check of its own.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using UnityEngine;

namespace Assets.Game.UI.Views.Research {

    public class ResearchDescriptionView : ViewUI<ResearchViewData> {

        [SerializeField]
        private TextTarget m_description;
        
        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken) {
            m_description.Set(Data.Config.GeneralInfo.Description);
        }
    }
}
