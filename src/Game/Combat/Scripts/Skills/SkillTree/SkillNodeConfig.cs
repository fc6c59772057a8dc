/*
 * Base database asset for a skill tree node: the skill it grants, its position, its skill point
 * cost, and a hook that records the node in a prerequisite map keyed by its Id hash.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Engine.OperationGraph;
using Game.Combat.Scripts.Skills.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    public abstract class SkillNodeConfig : DatabaseObject
    {
        [SerializeField][GraphIgnore] private BaseSkillConfig m_skillConfig;
        [SerializeField] private Vector2 m_position;
        [SerializeField] private int m_costSkillPoints;

        public BaseSkillConfig SkillConfig => m_skillConfig;

        public Vector2 Position => m_position;

        public int CostSkillPoints => m_costSkillPoints;

        /// <summary>
        /// Only makes sure this node has an entry, leaving any existing list alone; a node with no
        /// prerequisites still needs an empty entry, because the handler refuses nodes it has no
        /// record for.
        /// </summary>
        public virtual void RegisterDeps(Dictionary<int, List<int>> deps)
        {
            int hash = Id.GetHashCode();
            if (!deps.ContainsKey(hash))
                deps.Add(hash, new List<int>());
        }
    }
}
