using System.Collections.Generic;

using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.UI;
using Oblelin.Game;
using static Oblelin.Game.BaseCamp.Economy.MoneyEvents;
using Oblelin.Game.Research;

using Unity.Entities;

using UnityEngine;

namespace Oblelin.Game.UI
{
    /// <summary>
    /// View data of a single research.
    /// </summary>
    public class ResearchViewData
    {
        /// <summary>
        /// Wraps a science lab's queue as view data and keeps the existing instances of researches
        /// that stay queued, so state held on them survives a rebuild.
        /// </summary>
        public class Queue
        {
            /// <summary>
            /// The exact queue of the science lab.
            /// </summary>
            public IReadOnlyList<ResearchViewData> ResearchQueue => m_researchQueue;
            /// <summary>
            /// Gets the entity of the science lab.
            /// </summary>
            public Entity ScienceLab { get; private set; }
            /// <summary>
            /// Gets the entire queue size.
            /// </summary>
            public int QueueSize => ResearchHelper.GetMaxQueueSize(ScienceLab);
            /// <summary>
            /// Gets the number of research that are currently in queue.
            /// </summary>
            public int Count => m_researchQueue.Count;

            private List<ResearchViewData> m_previous = new List<ResearchViewData>();
            private List<ResearchViewData> m_researchQueue = new List<ResearchViewData>();
            /// <summary>
            /// Initializes a new instance of the <see cref="ResearchViewData.Queue"/> class.
            /// </summary>
            /// <param name="scienceLab">The science lab for observing its queue.</param>
            public Queue(Entity scienceLab)
            {
                ScienceLab = scienceLab;

                RebuildQueue();
            }

            /// <summary>
            /// Does nothing when the lab entity no longer exists, so the last built queue stays
            /// visible.
            /// </summary>
            private void RebuildQueue()
            {
                if (!ECS.Exists(ScienceLab))
                {
                    return;
                }

                // Old entries are moved to m_previous so that a research still queued reuses its
                // instance and only new researches get built.
                m_previous.AddRange(m_researchQueue);
                m_researchQueue.Clear();

                var queue = ResearchHelper.GetQueue(ScienceLab);
                for (int i = 0; i < queue.Length; i++)
                {
                    var research = queue[i];

                    // Matches by research entity. m_previous is never cleared, so entries from
                    // every earlier rebuild stay searchable and can come back.
                    var found = m_previous.Find(d => d.Research == research.Value);
                    // New entries use zero added days and are always interactable.
                    var data = found ?? ResearchViewData.Build(research.Value, 0, true, ScienceLab);

                    m_researchQueue.Add(data);
                }
            }

            /// <summary>
            /// To be called if the queue has changed.
            /// </summary>
            public void Update()
            {
                RebuildQueue();
            }
        }

        private int m_addedDay;
        /// <summary>
        /// Gets the research entity associated with this data.
        /// </summary>
        public Entity Research { get; private set; }
        /// <summary>
        /// Gets the research type.
        /// </summary>
        public ResearchConfig Config { get; private set; }
        /// <summary>
        /// Gets the progress of the given research.
        /// </summary>
        public int CurrentPoints { get; private set; }
        /// <summary>
        /// Gets the normalized progress of the given research.
        /// </summary>
        public float NormalizedProgress => (float)CurrentPoints / Config.RequiredResearchPoints;
        /// <summary>
        /// Gets how many days is left until this research is done.
        /// </summary>
        public ResearchCompleteEstimation CompletionEstimation { get; private set; }
        /// <summary>
        /// Gets the state of this research.
        /// </summary>
        public ResearchState State { get; private set; }
        /// <summary>
        /// Gets the entity of the science lab this research belongs to.
        /// </summary>
        public Entity ScienceLab { get; private set; }
        /// <summary>
        /// Gets the index this research in the queue.
        /// </summary>
        public int IndexInQueue { get; private set; }
        /// <summary>
        /// Gets whether this research should be interactable.
        /// </summary>
        public bool Interactable { get; private set; } = false;
        /// <summary>
        /// Builds a <see cref="ResearchViewData"/> from the entity.
        /// </summary>
        /// <param name="research">The research entity.</param>
        /// <param name="addedDays">Additional compute days after the estimation.</param>
        /// <param name="interactable">Whether this instance should be interactable.</param>
        /// <param name="scienceLab">The lab to read research points from.</param>
        /// <returns>Returns the built <see cref="ResearchViewData"/> based on the entity.</returns>
        public static ResearchViewData Build(Entity research, int addedDays, bool interactable, Entity scienceLab = default)
        {
            var data = new ResearchViewData
            {
                m_addedDay = addedDays,
                Research = research,
                Config = ECS.GetConfig<ResearchConfig>(research),
                ScienceLab = scienceLab,
            };

            // RefreshState runs before Interactable is set, so the flag passed in is the final
            // value.
            data.RefreshState();

            data.Interactable = interactable;
            return data;
        }
        /// <summary>
        /// Builds a <see cref="ResearchViewData"/> from research type.
        /// </summary>
        /// <param name="research">The research type.</param>
        /// <param name="progress">The progress, between 0 and 1.</param>
        /// <returns>Returns the built <see cref="ResearchViewData"/> based on runtime data.</returns>
        public static ResearchViewData Build(ResearchConfig research, float progress)
        {
            // The ScienceLab read below expects this entity to carry a ResearchFacilityComponent.
            var ent = ResearchHelper.FindResearchEntity(research);

            var data = new ResearchViewData
            {
                Research = ent,
                Config = research,
                CurrentPoints = Mathf.RoundToInt(research.RequiredResearchPoints * progress),
                Interactable = false,
                ScienceLab = ECS.Get<ResearchFacilityComponent>(ent).Value,
            };

            // This seed state is only kept when the entity does not exist, because RefreshState
            // then returns early. Otherwise the entity's own state replaces it.
            data.State = progress >= 1.0f ? ResearchState.Done | ResearchState.Started : ResearchState.Started;
            data.RefreshState();
            return data;
        }

        /// <summary>
        /// Has no entity, so RefreshState returns at once and this data keeps zero points and the
        /// Started state.
        /// </summary>
        public static ResearchViewData BuildNoEntity(ResearchConfig researchConfig)
        {
            return new ResearchViewData()
            {
                Research = Entity.Null,
                Config = researchConfig,
                CurrentPoints = 0,
                Interactable = false,
                ScienceLab = Entity.Null,
                State = ResearchState.Started
            };
        }

        /// <summary>
        /// Refreshes the state of this instance, meant to be called by the providers instead of manually.
        /// </summary>
        public void RefreshState()
        {
            if (!ECS.Exists(Research))
            {
                return;
            }

            State = ResearchHelper.GetState(Research);
            // Stays -1 unless the research is found in its assigned queue.
            IndexInQueue = -1;

            // This holds points the lab produces per day, not days. It is used below as the
            // per-day gain over the added days.
            var remainingDaysInQueue = ECS.Exists(ScienceLab) ? ResearchHelper.GetProducedTechPoints(ScienceLab) : 0;

            if (ResearchHelper.TryGetAssignedQueue(Research, out var queue))
            {
                // When no lab was given, the lab that owns the assigned queue is used.
                if (!ECS.Exists(ScienceLab))
                {
                    ScienceLab = queue.scienceLab;
                }

                // Overwrite research points, based on the queue we're into.
                remainingDaysInQueue = ResearchHelper.GetProducedTechPoints(ScienceLab);

                for (int i = 0; i < queue.queue.Length; i++)
                {
                    if (queue.queue[i].Value == Research)
                    {
                        IndexInQueue = i;
                    }
                }
            }

            CompletionEstimation = ResearchHelper.GetRemainingDaysEstimation(Research, ScienceLab);

            if (ResearchHelper.TryGetProgress(Research, out var progress))
            {
                CurrentPoints = progress.Current;
            }
            else
            {
                CurrentPoints = 0;
            }
            
            var newCompleteEstimation = CompletionEstimation;
            // Moves the estimate forward by m_addedDay. It is clamped at 0, so a preview past
            // completion never shows negative days.
            newCompleteEstimation.RemainingDaysInQueue = Mathf.Max(0, CompletionEstimation.RemainingDaysInQueue - m_addedDay);

            // Days spent waiting for researches ahead before this one starts. Only the added days
            // beyond that produce points.
            var timeInQueue = CompletionEstimation.RemainingDaysInQueue - CompletionEstimation.RemainingDaysSelf;

            if (IndexInQueue >= 0)
            {
                // Adds the projected points, capped at the requirement. For example, with 3 days
                // waiting, 5 added days and 10 points a day, 2 × 10 = 20 points are added.
                CurrentPoints = Mathf.Min(Config.RequiredResearchPoints, CurrentPoints + Mathf.Max(m_addedDay - timeInQueue, 0) * remainingDaysInQueue);
            }

            newCompleteEstimation.RemainingDaysSelf = Mathf.Max(0, CompletionEstimation.RemainingDaysSelf - m_addedDay);

            CompletionEstimation = newCompleteEstimation;

            if (CurrentPoints >= Config.RequiredResearchPoints)
            {
                State |= ResearchState.Done;
                State &= ~ResearchState.Paused;

                // Once done, the research is cut from its lab. Later refreshes then see no lab and
                // produce zero points unless an assigned queue supplies one.
                ScienceLab = Entity.Null;
            }
        }
    }
}
