/*
 * Asset describing a whole skill tree: the root nodes of each tree, the general nodes, the nodes
 * learned by default, and a stored SkillTree.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    /// <summary>
    /// Config of entire skill tree
    /// </summary>
    [CreateAssetMenu(fileName = "SkillTreeConfig", menuName = "Skills/SkillTree/SkillTreeConfig", order = 0)]
    public class SkillTreeConfig : DatabaseObject
    {
        [SerializeField, Tooltip("Root nodes of each skill tree")] private List<SkillTreeNodeConfig> m_rootNodes;
        [SerializeField, Tooltip("General nodes")] private List<SkillGeneralNodeConfig> m_generalNodes;
        [SerializeField, Tooltip("Node which is learned by default")] private List<SkillNodeConfig> m_defaultNodes;
        [SerializeField] private SkillTree m_skillTree;
        public IReadOnlyList<SkillTreeNodeConfig> RootNodes => m_rootNodes;

        public IReadOnlyList<SkillGeneralNodeConfig> GeneralNodes => m_generalNodes;

        public IReadOnlyList<SkillNodeConfig> DefaultNodes => m_defaultNodes;

        public SkillTree SkillTree => m_skillTree;

        /// <summary>
        /// Before each serialization the stored tree is reset to exactly the default nodes, so it
        /// always matches DefaultNodes and any other learned state in it is discarded.
        /// </summary>
        protected override void OnBeforeSerialize()
        {
            base.OnBeforeSerialize();
            SkillTree.Reset(this);
        }
    }
}
