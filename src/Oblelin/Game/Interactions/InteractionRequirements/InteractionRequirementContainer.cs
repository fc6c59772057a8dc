/*
 * Holds an executor's requirements in insertion order and answers three questions about them:
 * whether all are met, which are not, and how to consume them. An empty container counts as met
 * and yields no unmet entries.
 */
using System.Collections.Generic;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class InteractionRequirementContainer
    {
        private readonly List<BaseInteractionRequirement> m_requirements = new();

        public bool HasRequirements => m_requirements.Count > 0;
        
        public void AddRequirement(BaseInteractionRequirement requirement)
        {
            m_requirements.Add(requirement);
        }

        public bool AreRequirementsMet()
        {
            // Stops at the first unmet requirement, so IsMet is not called on any later entry.
            for (int i = 0; i < m_requirements.Count; i++)
            {
                if (!m_requirements[i].IsMet())
                {
                    return false;
                }
            }

            return true;
        }
        
        public List<BaseInteractionRequirement> GetUnmetRequirements()
        {
            // Unlike AreRequirementsMet, this calls IsMet on every entry and builds a new list on
            // each call.
            var unmetRequirements = new List<BaseInteractionRequirement>();

            for (int i = 0; i < m_requirements.Count; i++)
            {
                if (!m_requirements[i].IsMet())
                {
                    unmetRequirements.Add(m_requirements[i]);
                }
            }

            return unmetRequirements;
        }

        public void ConsumeRequirements()
        {
            // Does not recheck IsMet, so each non-skipped Consume runs whatever the current state
            // is.
            for (int i = 0; i < m_requirements.Count; i++)
            {
                var requirement = m_requirements[i];
                
                if(requirement.SkipConsume)
                {
                    continue;
                }
                
                requirement.Consume();
            }
        }
    }
}
