/*
 * Dispatches point of interest data as the base class does. For mission points it also looks up
 * the mission's data in the game's mission state and passes the config and the data to two arrays
 * of views.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.WorldMap;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class PointOfInterestDispatcher : ViewDispatcher<PointOfInterestData>
    {
        [SerializeField]
        private DataReceiver<MissionConfig>[] m_missionConfigViews;
        [SerializeField]
        private DataReceiver<MissionData>[] m_missionDataViews;

        protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            // The base dispatch runs first, so the mission views are set after the views fed the
            // point data.
            base.Refresh(process, instant, cancellationToken);

            var poiConfig = Data.Config;
            
            if (poiConfig is MissionPoIConfig missionPoIConfig)
            {
                var missionData = Singleton<GameData>.Instance.MissionState.GetMissionData(missionPoIConfig.Mission);
                
                m_missionConfigViews.Setup(missionData.Config);
                m_missionDataViews.Setup(missionData);
            }
        }
    }
}
