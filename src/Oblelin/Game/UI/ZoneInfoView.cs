/*
 * Shows a zone's name, description, level range and gear score. It accepts either a ZoneConfig or
 * a ZoneData, whose Config is forwarded to the same Setup, so both paths reach Refresh.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.WorldMap;

using UnityEngine;

using System.Threading;

namespace Oblelin.Game.UI
{
    public class ZoneInfoView : ViewUI<ZoneConfig>, ISetupable<ZoneData>
    {
        [SerializeField] private TextTarget m_name;
        [SerializeField] private TextTarget m_description;
        [SerializeField] private NumberTarget m_minEnemyLevel;
        [SerializeField] private NumberTarget m_maxEnemyLevel;
        [SerializeField] private NumberTarget m_gearScore;

        public void Setup(ZoneData data)
        {
            Setup(data.Config);
        }

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            m_name.Set(Data.Name);
            m_description.Set(Data.Description);
            // The enemy level targets are fed the config's MinPlayerLevel and MaxPlayerLevel
            // values.
            m_minEnemyLevel.Set(Data.MinPlayerLevel);
            m_maxEnemyLevel.Set(Data.MaxPlayerLevel);
            m_gearScore.Set(Data.GearScore);
        }
    }
}
