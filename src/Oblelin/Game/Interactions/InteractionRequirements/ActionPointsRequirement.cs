/*
 * Requirement backed by the action point manager. It is met when the manager can spend the cost
 * fixed at construction, and consuming spends that same cost.
 */
using Oblelin.Engine;
using Oblelin.Game.ActionPoint;

namespace Oblelin.Game.Interactions.InteractionRequirements
{
    public class ActionPointsRequirement : BaseInteractionRequirement
    {
        private readonly uint m_cost;
        
        public override InteractionRequirementType RequirementType => InteractionRequirementType.ActionPoints;

        public ActionPointsRequirement(uint cost)
        {
            m_cost = cost;
        }

        public override bool IsMet()
        {
            return Singleton<ActionPointManager>.Instance.CanSpendActionPoint(m_cost);
        }
        
        /// <summary>
        /// Runs only through the container's consume pass, and only while SkipConsume is false.
        /// </summary>
        public override void Consume()
        {
            Singleton<ActionPointManager>.Instance.SpendActionPoint(m_cost);
        }
    }
}
