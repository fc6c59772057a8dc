/*
 * Sets the image to the icon from the research config's general info, and also refreshes in the
 * editor.
 */
using System.Threading;
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class ResearchIconView : ViewUI<ResearchViewData>
    {
        [SerializeField] private Image m_icon;

        public override bool ExecuteInEditor => true;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_icon.sprite = Data.Config.GeneralInfo.Icon;
        }
    }
}
