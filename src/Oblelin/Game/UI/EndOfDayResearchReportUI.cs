/*
 * Fills a list with the turn report's research entries each time the object is enabled. It clears
 * the list and fetches the report data, logging an error and leaving the list empty if none is
 * found. It raises IsEmpty when there are no researches, then adds one item per research, built
 * from its config and progress.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.UI;
using Oblelin.Game.TurnReport;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class EndOfDayResearchReportUI : MonoBehaviour, IUIBuiltinEventProvider
    {
        [SerializeField] private UIEventDispatcher m_dispatcher;
        [SerializeField] private ListView m_list;
        [SerializeField] private DataReceiver<ResearchViewData> m_prefab;
        
        public UIEvent BuiltInEvents => UIEvent.IsEmpty;
        public UIEventDispatcher LinkedDispatcher => m_dispatcher;

        private void OnEnable()
        {
            m_list.Clear();

            if (!Singleton<TurnReportManager>.Instance.TryGetData<TurnReportResearchData>(out var data, 1u))
            {
                Debug.LogError("Could not get research report data");
                return;
            }

            m_dispatcher.Dispatch(UIEvent.IsEmpty, data.Researches.Count == 0);
            foreach (var research in data.Researches)
            {
                var viewData = ResearchViewData.Build(research.Config, research.Progress);
                m_list.Add(m_prefab).ISetup(viewData, SetupParameter.Broadcast());
            }
        }
    }
}
