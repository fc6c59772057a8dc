/*
 * Tests whether a given research is queued, with an option to invert the result. It finds the
 * research entity through ResearchSystemGroup and asks ResearchHelper whether that entity is
 * queued. The event handle listens for research state changes scoped to that research config.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    /// <summary>
    /// Because this is a struct, each copy holds its own values for these fields.
    /// </summary>
    [Serializable]
    public struct RequiredResearchInProgress : IUnlockRequirement
    {
        [SerializeField]
        private ResearchConfig m_researchInProgressRequirement;

        /// <summary>
        /// When true, the requirement is met while the research is not queued.
        /// </summary>
        [SerializeField]
        private bool m_invertResult;

        [SerializeField]
        private LocalizedString m_descLockey;

        public ResearchConfig ResearchInProgressRequirement => this.m_researchInProgressRequirement;

        public LocalizedString DescLockey => this.m_descLockey;

        public int RequirementCount => 1;

        public bool AreRequirementsMet()
        {
            var entity = ECS
                .GetExistingSystem<ResearchSystemGroup>()
                .FindResearchEntity(this.m_researchInProgressRequirement);
            var queued = ResearchHelper.CheckIfQueued(entity);
            // For example, queued = true with m_invertResult = true returns false.
            return this.m_invertResult ? !queued : queued;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
        }
        
        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            // The config is copied to a local because a lambda or local function that becomes a
            // delegate inside a struct cannot capture this. The handle keeps the config as it was
            // when the handle was created.
            var target = this.m_researchInProgressRequirement;
            
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);

            Action UnlockRequirementEventDelegate(Action listener)
            {
                Action onResearchStateChanged = () => listener.Invoke();

                EventBus
                    .WithContext(target)
                    .AddListener(
                        ResearchEvents.ON_RESEARCH_STATE_CHANGED,
                        onResearchStateChanged);

                return () =>
                {
                    EventBus
                        .WithContext(target)
                        .RemoveListener(
                            ResearchEvents.ON_RESEARCH_STATE_CHANGED,
                            onResearchStateChanged);
                };
            }
        }
    }
}
