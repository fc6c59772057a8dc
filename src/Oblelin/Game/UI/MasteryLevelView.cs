/*
 * Shows the mastery's level as a number, passing the animation process and the instant flag on to
 * the integer text target.
 */
using Oblelin.Engine.UI;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MasteryLevelView : ViewUI<MasteryUIData>
    {
        [SerializeField]
        private IntegerTextTarget m_levelText = null;

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_levelText.Set(Data.Level, process, instant);
        }
    }
}
