/*
 * Writes the research name from the config's general info into a text target on refresh, and
 * reports ExecuteInEditor as true to its ViewUI base.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.UI;
using UnityEngine;

namespace Assets.Game.UI.Views.Research {

    public class ResearchNameView : ViewUI<ResearchViewData> {

        [SerializeField]
        private TextTarget m_name;

        public override bool ExecuteInEditor => true;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken) {
            m_name.Set(Data.Config.GeneralInfo.Name);
        }
    }
}
