/*
 * Requires every listed research to be researched. AreRequirementsMet asks ResearchSystemGroup
 * about each config and stops at the first one not yet researched. AddRequirementData writes the
 * config ids into a RequiresResearchData buffer on the entity. The event handle notifies whenever
 * any listed research finishes.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using I2.Loc;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research.UnlockRequirement
{
    [Serializable]
    public struct RequiredResearches : IUnlockRequirement
    {
        [SerializeField]
        private ResearchConfig[] m_researchRequirements;

        [SerializeField]
        private LocalizedString m_descLockey;

        public IReadOnlyCollection<ResearchConfig> ResearchRequirements => this.m_researchRequirements;

        public LocalizedString DescLockey => this.m_descLockey;

        /// <summary>
        /// Each listed research counts as its own requirement, unlike the single-count
        /// requirements.
        /// </summary>
        public int RequirementCount => this.m_researchRequirements.Length;

        public bool AreRequirementsMet()
        {
            // An empty list passes, because the loop never reaches the return false.
            foreach (var researchRequirement in this.m_researchRequirements)
            {
                if (!ECS
                    .GetExistingSystem<ResearchSystemGroup>()
                    .IsResearched(researchRequirement))
                {
                    return false;
                }
            }

            return true;
        }

        public void AddRequirementData(EntityManager entityManager, Entity entity)
        {
            // Adds one buffer element per config, in array order, with duplicates included.
            var requiredResearches = entityManager.AddBuffer<RequiresResearchData>(entity);
            foreach (var requiredResearchConfig in this.m_researchRequirements)
            {
                requiredResearches.Add(
                    new RequiresResearchData
                    {
                        Value = requiredResearchConfig.Id
                    }
                );
            }
        }
        
        IEventHandle IUnlockRequirement.GetEventHandle()
        {
            // The array reference is copied to a local because delegates made inside a struct
            // cannot capture this.
            var required = this.m_researchRequirements;
            return new UnlockRequirementEventHandle(UnlockRequirementEventDelegate);
            
            Action UnlockRequirementEventDelegate(Action listener)
            {
                Action<ResearchConfig> onResearchResearched = research =>
                {
                    for (var i = 0; i < required.Length; i++)
                    {
                        var requiredResearch = required[i];
                        if (requiredResearch == research)
                        {
                            listener.Invoke();
                            // The break limits each event to one notification, even when the same
                            // research is listed twice.
                            break;
                        }
                    }
                };

                EventBus.AddListener(ResearchEvents.ON_RESEARCH_RESEARCHED, onResearchResearched);
                    
                return () => EventBus.RemoveListener(ResearchEvents.ON_RESEARCH_RESEARCHED, onResearchResearched);
            }
        }
    }
}
