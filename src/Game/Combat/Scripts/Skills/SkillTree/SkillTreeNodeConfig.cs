/*
 * Skill tree node with an attribute requirement and child nodes; registering it walks its subtree
 * recursively, recording this node as a prerequisite of each child.
 */
using System.Collections.Generic;
using Oblelin.Game.Character;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    /// <summary>
    /// Skill tree node config, which will be used to create skill tree UI
    /// and calculate node unlocking path, etc.
    /// </summary>
    [CreateAssetMenu(fileName = "SkillTreeNodeConfig", menuName = "Skills/SkillTree/SkillTreeNodeConfig")]
    public class SkillTreeNodeConfig : SkillNodeConfig
    {
        [SerializeField] private CharacterAttribute m_attribute;
        [SerializeField] private int m_requiredAttributePoints;
        [SerializeField] private SkillTreeNodeConfig[] m_childSkillNodeConfigs;

        public CharacterAttribute Attribute => m_attribute;

        public int RequiredAttributePoints => m_requiredAttributePoints;

        public IReadOnlyCollection<SkillTreeNodeConfig> ChildSkillNodeConfigs => m_childSkillNodeConfigs;

        /// <summary>
        /// E.g. root R with child C and grandchild G maps R to an empty list, C to [R] and G to
        /// [C]; a child reached from two parents gets both, and both must be learned. A child
        /// reached along two paths is walked twice, so a parent hash can appear twice, which the
        /// all-learned check is unaffected by.
        /// </summary>
        public override void RegisterDeps(Dictionary<int, List<int>> deps)
        {
            base.RegisterDeps(deps);
            int hash = Id.GetHashCode();
            foreach (var childSkill in m_childSkillNodeConfigs)
            {
                int childHash = childSkill.Id.GetHashCode();
                if (!deps.ContainsKey(childHash))
                    deps.Add(childHash, new List<int>());
                deps[childHash].Add(hash);
                childSkill.RegisterDeps(deps);
            }
        }
    }
}
