/*
 * Runs one dilemma mission as an awaitable UI flow: it shows the widget, lists one selectable
 * entry per configured outcome, and waits for the first selection. It can then show that outcome's
 * result until any key is pressed, after which it hides and raises DILEMMA_MISSION_COMPLETED. A
 * new call first cancels and awaits the previous run held in m_currentProcess. Visitor entities
 * made for unchosen entries are destroyed before the widget hides.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tasks;
using Oblelin.Engine.UI;
using Oblelin.Game.Input;

using Game.Combat.Missions;

using Unity.Entities;

using UnityEngine;
using UnityEngine.Serialization;

using DilemmaItemOutcome = global::Game.Combat.Missions.Oblelin.Game.WorldMap.DilemmaMission.DilemmaItemOutcome;

namespace Oblelin.Game.UI
{
    public class DilemmaMissionUI : UIWidget, IUICustomEventProvider
    {
        public enum UIState
        {
            /// <summary>
            /// Dispatcher event made known through AdditionalEvents; when it is on, the widget is
            /// in its result state.
            /// </summary>
            ShowResult = 1 << 18,
        }

        [SerializeField] private TextTarget m_titleText;
        [SerializeField, FormerlySerializedAs("m_text")] private TextTarget m_dilemmaStoryText;
        [SerializeField] private ListView m_listview;
        [SerializeField] private ListView m_resultListView;
        [SerializeField] private DilemmaOutcomeUI m_outcomeUI;

        [SerializeField] private DilemmaOutcomeUI m_outcomeResultUI;

        private List<DilemmaOutcome> m_outcomes = new List<DilemmaOutcome>();

        /// <summary>
        /// Scope of the running call, kept so the next call can cancel it and await it.
        /// </summary>
        private IUIProcess m_currentProcess = UICancellationScope.Empty;

        public Type AdditionalEvents => typeof(UIState);

        UIEventDispatcher IUIEventProvider.LinkedDispatcher => m_dispatcher;

        private void OnEnable()
        {
            // Resets the result state on each enable.
            m_dispatcher.Dispatch(UIState.ShowResult, false, false);
        }

        public async Task DoDilemmaMission(DilemmaMissionPOIConfig dilemmaMissionPoiConfig, CancellationToken cancellationToken)
        {
            await m_currentProcess.CancelWait();

            using var cancelScope = new UICancellationScope(cancellationToken);

            m_currentProcess = cancelScope;

            // Show is not awaited, and its exceptions go to UnityDebugCatch.
            Show(cancelScope.Token).UnityDebugCatch<Exception>();

            // wait for it to be visible on first prefab enable
            await UITaskUtils.WaitUntil(() => m_listview.isActiveAndEnabled);

            m_listview.Clear();
            m_resultListView.Clear();
            m_dilemmaStoryText.Set(dilemmaMissionPoiConfig.MissionConfig.Text);
            m_titleText.Set(dilemmaMissionPoiConfig.Name);
            var choices = new Task<DilemmaOutcomeData>[dilemmaMissionPoiConfig.MissionConfig.Outcomes.Count];

            // Kept apart from cancelScope so that cancelling it ends only the pending selection
            // waits.
            using var selectionScope = new UICancellationScope(cancellationToken);

            for (int i = 0; i < dilemmaMissionPoiConfig.MissionConfig.Outcomes.Count; i++)
            {
                DilemmaOutcomeData data = default;
                var item = m_listview.Add(m_outcomeUI);
                var outcome = dilemmaMissionPoiConfig.MissionConfig.Outcomes[i];
                var needEmployee = false;

                data.ItemList = new List<(Game.Item.ItemQuantity, bool)>();

                // A null outcome list counts as empty and null entries are skipped. Employee
                // outcomes only set a flag, while item outcomes copy each reward together with its
                // IsAdd flag.
                foreach (var dilemmaOutcome in outcome.Outcome.DilemmaOutcomes ?? new())
                {
                    if(dilemmaOutcome != null)
                    {
                        if (dilemmaOutcome.OutcomeType == DilemmaOutcomeType.Employee)
                        {
                            needEmployee = true;
                        }
                        else if(dilemmaOutcome.OutcomeType == DilemmaOutcomeType.Items)
                        {
                            for (int j = 0; j < ((DilemmaItemOutcome)dilemmaOutcome).RewardItems.Count; j++)
                            { 
                                data.ItemList.Add((((DilemmaItemOutcome)dilemmaOutcome).RewardItems[j], ((DilemmaItemOutcome)dilemmaOutcome).IsAdd));
                            }
                        }
                    }
                }

                data.Config = outcome;
                // Each entry with an employee outcome gets its own random visitor.
                data.Employee = needEmployee? VisitorHelper.GenerateRandomVisitor() : Entity.Null;

                item.Setup(data);
                // Index 0 shows "01" and index 9 shows "010".
                item.SetTitleNumberText($"0{i + 1}");

                choices[i] = item.WaitForSelect(selectionScope.Token);
            }

            var selectedTask = await Task.WhenAny(choices);

            // Ends the other entries' selection waits once one entry is picked.
            selectionScope.Cancel();

            // Only the first outcome of the chosen config decides whether the result screen is
            // shown: it must exist, be non-null and not be Empty, or the flow goes straight to
            // cleanup.
            var result = selectedTask.Result;

            // show the unique result UI based on the choice we have made
            if(result.Config.Outcome.DilemmaOutcomes.IsNullOrEmpty() == false && 
                result.Config.Outcome.DilemmaOutcomes[0] != null &&
                result.Config.Outcome.DilemmaOutcomes[0].OutcomeType != DilemmaOutcomeType.Empty)
            {
                await m_dispatcher.Dispatch(UIState.ShowResult, true, false, cancelScope.Token);

                m_resultListView.Add(m_outcomeResultUI).Setup(result);

                // wait for any key after the result is shown
                await UITaskUtils.WaitForInput(InputManager.UI.AnyKey, cancelScope.Token);
            }

            // Destroys the visitors of unchosen entries through UnityTaskSync.UnityTaskScheduler,
            // leaving Entity.Null and the chosen entry's visitor alone.
            await Task.Factory.StartNew(() => 
            {
                for (int i = 0; i < choices.Length; i++)
                {
                    var data = choices[i].Result;
                    if (data.Employee != Entity.Null && data.Employee != result.Employee)
                    {
                        ECS.EntityManager.DestroyEntity(data.Employee);
                    }
                }
            }, default, TaskCreationOptions.PreferFairness, UnityTaskSync.UnityTaskScheduler);

            await Hide(cancelScope.Token);

            // Raised only after Hide has been awaited.
            EventBus.Dispatch(DilemmaMissionEvents.DILEMMA_MISSION_COMPLETED);
        }
    }
}
