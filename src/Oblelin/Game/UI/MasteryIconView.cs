/*
 * Shows the icon of the mastery given as data by placing its sprite on an Image each time the view
 * refreshes.
 */
using Oblelin.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MasteryIconView : ViewUI<MasteryUIData>
    {
        [SerializeField]
        private Image m_icon = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_icon.sprite = Data.Info.Icon;
        }
    }
}
