/*
 * Shows the name from the mission's config in a text target, rewriting it each time the view
 * refreshes with new mission data.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MissionNameView : ViewUI<MissionData>
    {
        [SerializeField]      
        private TextTarget m_name = default;
        
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_name.Set(Data.Config.Name);
        }
    }
}
