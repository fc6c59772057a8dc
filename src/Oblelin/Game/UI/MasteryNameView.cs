/*
 * Shows the name of the mastery given as data, writing it into a text target each time the view
 * refreshes.
 */
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MasteryNameView : ViewUI<MasteryUIData>
    {
        [SerializeField]      
        private TextTarget m_name = default;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_name.Set(Data.Info.Name);
        }
    }
}
