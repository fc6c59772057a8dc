/*
 * Shows a mission config's gear score as a number. It also accepts mission data, which it reduces
 * to its config before the usual setup.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class MissionGearScoreView : ViewUI<MissionConfig>, ISetupable<MissionData>
    {
        [SerializeField]
        private NumberTarget m_gearScore = default;

        public void Setup(MissionData data)
        {
            Setup(data.Config);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            m_gearScore.Set(Data.GearScore);
        }
    }
}
