/*
 * Top-level expedition view that refreshes its parts from the current data pack. It passes the
 * pack to the mission base data view when one is assigned and shows the days left. It then
 * switches its dispatcher to OnGoing for ongoing missions and to Available for every other state.
 */
using System.Threading;
using Oblelin.Engine;
using Oblelin.Engine.Database;

using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Game.Drone.UI;
using Oblelin.Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.CrewExpedition.UI 
{
    public class CrewExpeditionDataViewUI : StateView<CrewExpeditionMissionDataPack, ExpeditionMisstionState>
    {
        [SerializeField] private CrewExpeditionMissionBaseDataViewUI m_baseDataView;

        [SerializeField] private IntegerTextTarget m_leftDayText;
        protected override void UpdateState(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
        {
            CrewExpeditionMissionDataPack data = Data;

            // The base data view is optional, but the days-left text is used without a null check
            // and must be assigned.
            if(m_baseDataView != null)
                m_baseDataView.Setup(data);

            m_leftDayText.SetInstant(data.DaysLeft);

            // state
            if(data.CurrentState == ExpeditionMisstionState.OnGoing)
                Dispatcher.SetState(ExpeditionMisstionState.OnGoing); 
            else
                Dispatcher.SetState(ExpeditionMisstionState.Available); 
        }
    }
}
