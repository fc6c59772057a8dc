/*
 * Runs the research window for one science lab entity. Setup stores the lab first, then fills the
 * building view, tech point generation, tree tabs and the queue, and each of these reads that
 * stored entity. Picking a tab rebuilds the tree for the chosen tree config. Start, resume and
 * stop events, heard only while enabled, recompute the point totals. They also dispatch two window
 * states, queue empty and all research done, whose enum type is exposed through AdditionalEvents.
 */
using UnityEngine;
using Oblelin.Engine;
using System;
using Oblelin.Engine.Database;
using Oblelin.Game.Research;
using Unity.Entities;
using I2.Loc;
using TMPro;
using UnityEngine.EventSystems;
using Unity.Collections;
using Oblelin.Game.Storage;
using Oblelin.Game.Building;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;

namespace Oblelin.Game.UI
{
    public class ResearchUI : UIModalWindow, IUICustomEventProvider
    {
        #region Enums
        /// <summary>
        /// Extra window states, cast to UIEventMask and dispatched from RefreshState.
        /// </summary>
        enum State
        {
            QueueEmpty = 1048576,
            AllResearchDone = 2097152
        }
        #endregion


        #region Serialized Fields
        [SerializeField] EntityViewDispatcher m_buildingViewDispatcher;
        [SerializeField] TextMeshProUGUI m_scienceLabDesc;
        [SerializeField] ResearchTreeUI m_tree;
        [SerializeField] OblelinSelectionGroup m_treeTabGroup;
        [SerializeField] ResearchQueueUI m_queue;
        [SerializeField] ResearchTreeConfig[] m_researchTreeConfigs;
        [SerializeField] IntegerTextTarget m_consumedPointsText;
        [SerializeField] NumberTarget m_remainingPoints;
        [SerializeField] IntegerTextTarget m_staffGenerationText;
        [SerializeField] TooltipElement m_pointTooltip;
        #endregion
        
        #region Fields
        private SelectionList<ResearchTreeConfig> m_treeSelection;
        Entity m_scienceLab;
        #endregion


        #region Properties
        public Type AdditionalEvents => typeof(State);
        #endregion


        #region Methods
        private void OnEnable()
        {
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STARTED, OnResearchStarted);
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESUMED, OnResearchResumed);
            EventBus.AddListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STOPPED, OnResearchStopped);
            EventBus.Dispatch(UIEvents.OPEN_RESEARCH);
            m_pointTooltip.SetBinder(SetupTooltipObject);
        }

        private void OnDisable()
        {
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STARTED, OnResearchStarted);
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_RESUMED, OnResearchResumed);
            EventBus.RemoveListener<ResearchConfig>(ResearchEvents.ON_RESEARCH_STOPPED, OnResearchStopped);
            m_pointTooltip.SetBinder(null);
        }

        public void OnCloseClicked() {
            RemoveWinodw();
        }
        
        /// <summary>
        /// The lab is stored first because every later step, and RefreshState, reads m_scienceLab.
        /// </summary>
        public void Setup(Entity buildingEntity)
        {
            m_scienceLab = buildingEntity;
            
            UpdateStaffTechPointGeneration();
            m_buildingViewDispatcher.Setup(m_scienceLab);
            
            SetupResearchTabs();
            m_queue.Setup(buildingEntity);

            RefreshState();
            
            m_scienceLabDesc.text = ECS.GetConfig<BuildingConfig>(buildingEntity).GeneralInfo.Description;
        }

        private void UpdateStaffTechPointGeneration()
        {
            var newTechPointValue = ResearchHelper.GetProducedTechPoints(m_scienceLab);
            m_staffGenerationText.SetInstant(newTechPointValue);

            RefreshState();
        }

        private void SetupResearchTabs()
        {
            // The tab list comes from the serialized configs. Selecting the first one at once
            // makes the tree show a layout before the tab group is set up.
            m_treeSelection = new SelectionList<ResearchTreeConfig>(m_researchTreeConfigs, OnSelectResearchTree);
            m_treeSelection.SetSetupOverride((component, tree) => { component.ISetup(tree.Name); });
            m_treeSelection.SelectFirst(true);
            m_treeTabGroup.Setup(m_treeSelection);

            RefreshState();

        }

        private void OnSelectResearchTree(ResearchTreeConfig tree, bool instant)
        {
            m_tree.Setup(m_scienceLab, tree);
        }

        private void OnResearchStarted(ResearchConfig research)
        {
            RefreshState();
        }

        private void OnResearchResumed(ResearchConfig research)
        {
            RefreshState();
        }

        private void OnResearchStopped(ResearchConfig research)
        {
            RefreshState();
        }

        /// <summary>
        /// Shows how much of the lab's produced points the queue can take and how many are left.
        /// For example, with 10 produced and queued researches needing 4 and 8 more, the running
        /// sum goes to 4, then to 12, which is capped to 10. That shows 10 taken and 0 left.
        /// </summary>
        private void RefreshState()
        {
            var queue = ResearchHelper.GetQueue(m_scienceLab);
            var isQueueEmpty = queue.IsEmpty;

            m_dispatcher.Dispatch((UIEventMask)State.QueueEmpty, isQueueEmpty, instant: false);

            var pointsProduced = ResearchHelper.GetProducedTechPoints(m_scienceLab);
            var alreadyConsumedPoints = 0;

            for (int i = 0, length = queue.Length; i < length; i++)
            {
                var entity = queue[i].Value;
                // Queue entries without a progress component add nothing to the sum.
                if (ECS.Has<ResearchProgressComponent>(entity))
                {
                    var researchProgress = ECS.Get<ResearchProgressComponent>(entity);
                    alreadyConsumedPoints += researchProgress.Remaining;
                    if (alreadyConsumedPoints >= pointsProduced)
                    {
                        alreadyConsumedPoints = pointsProduced;
                        break;
                    }
                }
            }

            m_consumedPointsText.SetInstant(alreadyConsumedPoints);
            m_remainingPoints.Set(pointsProduced - alreadyConsumedPoints);
            m_dispatcher.Dispatch((UIEventMask)State.AllResearchDone, ResearchHelper.IsAllResearchDone, instant: false);
        }

        /// <summary>
        /// Binds the points tooltip to the current lab entity whenever it is shown. The binder is
        /// set in OnEnable and cleared in OnDisable.
        /// </summary>
        private void SetupTooltipObject(GameObject tooltipObject)
        {
            tooltipObject.ISetup(m_scienceLab);
        }

        #endregion
    }
}
