/*
 * A behaviour-tree condition that limits how many creatures may be doing a given action at once,
 * either as a fixed count or as a share of the creatures of one archetype. It reads the current
 * action count from the combat manager singleton and, in percentage mode, the archetype's creature
 * count as well. It succeeds while the limit has not yet been reached.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine;
using UnityEngine;

namespace Oblelin.Game.AI
{
    public class CanPerformAction : Conditional
    {
        [SerializeField] 
        private ActionMode m_mode = ActionMode.Fixed;
        [SerializeField, BitMask]
        private CreatureActionType m_action = CreatureActionType.NONE;
        [SerializeField]
        private SharedInt m_maxActions = 0;
        [SerializeField]
        private SharedFloat m_maxNormalized = 0;
        [SerializeField]
        private AIArchetype m_archetype;

        public enum ActionMode
        {
            Fixed,
            Percentage,
        }

        public override TaskStatus OnUpdate()
        {
            // A limit of zero in the chosen mode means no limit, so the check passes without
            // querying the combat manager.
            if (m_mode == ActionMode.Fixed && m_maxActions.Value == 0 ||
               m_mode == ActionMode.Percentage && m_maxNormalized.Value == 0f)
            {
                return TaskStatus.Success;
            }

            // A share of 1 also passes at once, which skips both manager lookups.
            if (m_mode == ActionMode.Percentage && m_maxNormalized.Value == 1f)
            {
                return TaskStatus.Success;
            }

            int currentActions = MonoSingleton<CombatManager>.Instance.GetCurrentActionCount((CreatureActionType)m_action.Value);

            if (m_mode == ActionMode.Fixed)
            {
                // Fixed mode: with a limit of 3 and 3 creatures already acting, 3 >= 3 fails,
                // while 2 acting passes.
                if (currentActions >= m_maxActions.Value)
                {
                    return TaskStatus.Failure;
                }

                return TaskStatus.Success;
            }

            int countOfArchetype = MonoSingleton<CombatManager>.Instance.GetCreatureCount(m_archetype);
            // With no creatures of the archetype there is no ratio to compare, so the check passes
            // instead of dividing by zero.
            if (countOfArchetype == 0)
            {
                return TaskStatus.Success;
            }

            float normalizedActions = currentActions / (float)countOfArchetype;

            // Example: 2 acting out of 5 gives 0.4. That passes with a limit of 0.5 but fails with
            // a limit of 0.4, because equality counts as reached.
            if (!(normalizedActions < m_maxNormalized.Value))
            {
                return TaskStatus.Failure;
            }

            return TaskStatus.Success;
        }
    }
}
