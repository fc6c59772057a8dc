/*
 * Shows the description of the mastery given as data, writing it into a text target each time the
 * view refreshes.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MasteryDescriptionView : ViewUI<MasteryUIData>
    {
        [SerializeField]
        private TextTarget m_target = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_target.Set(Data.Info.Description);
        }
    }
}
