/*
 * Static access point over a single instance built at runtime start. Init reads every
 * SkillTreeConfig to build a map from each node's Id hash to the hashes of the nodes that must be
 * learned before it, and asks every skill config to register which stats boost it. The query
 * methods read a character's SkillTree component, attributes and active skill buffer to decide
 * whether a node is learned, unlocked, affordable or equipped. TryLearn combines these checks,
 * spends skill points, records the node, adds a passive skill entry on first learn and announces
 * it on the event bus. Init must have run, and Release not since, before any method that touches
 * m_instance is called.
 */
using System.Collections.Generic;
using System.Linq;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Character;
using Game.Character.Scripts.Level;
using Game.Combat.Scripts.Skills.Base;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    public class SkillTreeHandler
    {
        private static SkillTreeHandler m_instance;
        /// <summary>
        /// Keys are node Id hashes; each list holds the hashes of parent nodes, all of which must
        /// be learned to unlock the key node.
        /// </summary>
        private Dictionary<int, List<int>> m_skillDeps; //current skill depends on what to unlock
        /// <summary>
        /// Filled by each skill config's RegisterBonus during Init.
        /// </summary>
        private Dictionary<StatKey, List<BaseSkillConfig>> m_skillsUnderBonus;

        
        /// <summary>
        /// Unity calls this automatically when the game starts running, so the object database must
        /// already be available at that point.
        /// </summary>
        [RuntimeInitializeOnLoadMethod]
        public static void Init()
        {
            m_instance = new SkillTreeHandler();
            var skillTreeConfigs = ObjectDatabase.Instance.GetObjectsList<SkillTreeConfig>();
            foreach (var config in skillTreeConfigs)
            {
                RegisterTrees(config);
            }

            var allSkills = ObjectDatabase.Instance.GetObjectsList<BaseSkillConfig>();
            var skillsUnderBonus = new Dictionary<StatKey, List<BaseSkillConfig>>();
            foreach (var skill in allSkills)
            {
                skill.RegisterBonus(skillsUnderBonus);
            }

            m_instance.m_skillsUnderBonus = skillsUnderBonus;
        }

        public static void Release()
        {
            m_instance = null;
        }

        private SkillTreeHandler()
        {
            m_skillDeps = new Dictionary<int, List<int>>();
            m_skillsUnderBonus = new Dictionary<StatKey, List<BaseSkillConfig>>();
        }
        
        /// <summary>
        /// Each root node and each general node is registered as its own tree.
        /// </summary>
        private static void RegisterTrees(SkillTreeConfig config)
        {
            for (int i = 0; i < config.RootNodes.Count; i++)
            {
                RegisterTree(config.RootNodes[i]);
            }

            for (int i = 0; i < config.GeneralNodes.Count; i++)
            {
                RegisterTree(config.GeneralNodes[i]);
            }
        }

        private static void RegisterTree(SkillNodeConfig root)
        {
            var dict = new Dictionary<int, List<int>>();
            root.RegisterDeps(dict);
            // The whole map is rebuilt for each tree; ToDictionary throws if a node hash from this
            // tree was already registered by an earlier one, so node Ids must not repeat across
            // trees.
            m_instance.m_skillDeps = m_instance.m_skillDeps.Concat(dict).ToDictionary(k => k.Key, v => v.Value);
        }


        /// <summary>
        /// Linear scan of the character's learned node hashes.
        /// </summary>
        private static bool IsLearned(Entity character, int nodeHash)
        {
            var learnedSkills = ECS.EntityManager.GetComponentObject<Game.Combat.Scripts.Skills.SkillTree.SkillTree>(character).SkillsLearned;
            for (int i = 0; i < learnedSkills.Count; i++)
            {
                if (learnedSkills[i] == nodeHash)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Empties every active skill slot by setting it to ConfigId.Empty, keeping the buffer
        /// length.
        /// </summary>
        public static void ResetAllEquippedActiveSkills(Entity character)
        {
            DynamicBuffer<ActiveSkillBufferData> buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(character);
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = new ActiveSkillBufferData()
                {
                    ConfigID = ConfigId.Empty
                };
        }

        /// <summary>
        /// Returns the index of the first slot holding the node's skill, or -1 when that skill is
        /// not equipped.
        /// </summary>
        public static int GetEquippedSlot(Entity character, SkillNodeConfig nodeConfig)
        {
            DynamicBuffer<ActiveSkillBufferData> buffer = ECS.GetDynamicBuffer<ActiveSkillBufferData>(character);
            for (int i = 0; i < buffer.Length; i++)
            {
                if (buffer[i].ConfigID == nodeConfig.SkillConfig.Id)
                    return i;
            }

            return -1;
        }

        public static bool IsLearned(Entity character, SkillNodeConfig config)
        {
            // Hashes the node Id the same way SkillTree.Add and RegisterDeps do, so the values
            // compare equal.
            return IsLearned(character, config.Id.GetHashCode());
        }

        /// <summary>
        /// A node is reachable only when every listed parent is learned; a root's empty list passes
        /// at once. E.g. with parents A and B and only A learned, the result is false.
        /// </summary>
        private static bool IsDepUnlocked(Entity character, int hash)
        {
            if (!m_instance.m_skillDeps.ContainsKey(hash)) return false;//if we have no record about on what the skill dependant, then we cannot unlock this skill
            var deps = m_instance.m_skillDeps[hash];
            for (int i = 0; i < deps.Count; i++)
            {
                var depHash = deps[i];
                if (!IsLearned(character, depHash))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Mastery nodes derive from SkillTreeNodeConfig, so they also go through the attribute and
        /// prerequisite checks; general nodes are always unlocked, and any other node type never
        /// is.
        /// </summary>
        public static bool IsUnlocked(Entity character, SkillNodeConfig nodeConfig)
        {
            if (nodeConfig is SkillTreeNodeConfig treeNodeConfig)
            {
                return IsAttributeReqMet(character, nodeConfig) && IsDepUnlocked(character, treeNodeConfig.Id.GetHashCode());
            }
            if (nodeConfig is SkillGeneralNodeConfig)
                return true;
            return false;
        }

        /// <summary>
        /// Mastery nodes are the only ones TryLearn lets a character learn again once learned.
        /// </summary>
        public static bool IsSkillUltimate(SkillNodeConfig nodeConfig)
        {
            return nodeConfig is SkillTreeMasteryNodeConfig;
        }
        
        public static int GetSkillPointsCost(Entity character, SkillNodeConfig nodeConfig)
        {
            if (nodeConfig is SkillTreeMasteryNodeConfig masteryNodeConfig)
            {
                /*
                 * Calculation formula:
                 * SKILL_POINTS_COST = BASE_COST + CURRENT_LEVEL * INCREMENT_PER_LEVEL
                 */
                int currentLevel = ECS.EntityManager.GetComponentObject<Game.Combat.Scripts.Skills.SkillTree.SkillTree>(character).GetSkillLevel(masteryNodeConfig.SkillConfig);
                // Example: a base cost of 3, an increase of 2 and a current level of 2 give 3 + 2
                // * 2 = 7; at level 0, before the first purchase, the cost is just the base.
                return masteryNodeConfig.CostSkillPoints + currentLevel * masteryNodeConfig.SkillPointsIncreasePerLevel;
            }

            // Every non-mastery node costs its flat CostSkillPoints.
            return nodeConfig.CostSkillPoints;
        }

        public static bool IsAttributeReqMet(Entity character, SkillNodeConfig nodeConfig)
        {
            if (nodeConfig is SkillTreeNodeConfig treeNodeConfig)
            {
                var attributes = ECS.Get<CharacterAttributesComponent>(character);
                var attribute = treeNodeConfig.Attribute;
                var requiredAttributePoints = treeNodeConfig.RequiredAttributePoints;
                bool available = false;
                // Compares the attribute named by the node with the required points; an attribute
                // value with no case here leaves the requirement unmet.
                switch (attribute)
                {
                    case CharacterAttribute.Engineering:
                        available = attributes.Engineering >= requiredAttributePoints;
                        break;
                    case CharacterAttribute.Medical:
                        available = attributes.Medical >= requiredAttributePoints;
                        break;
                    case CharacterAttribute.Piloting:
                        available = attributes.Piloting >= requiredAttributePoints;
                        break;
                    case CharacterAttribute.Science:
                        available = attributes.Science >= requiredAttributePoints;
                        break;
                    case CharacterAttribute.Security:
                        available = attributes.Security >= requiredAttributePoints;
                        break;
                    case CharacterAttribute.Social:
                        available = attributes.Social >= requiredAttributePoints;
                        break;
                }

                return available;
            }

            if (nodeConfig is SkillGeneralNodeConfig)
                return true;
            return false;
        }

        /// <summary>
        /// Character can/cannot unlock a skill which is learned;
        /// Character should unlock this skill by learning other prerequisites.
        /// </summary>
        /// <param name="character">Character</param>
        /// <param name="config">Skill to learn</param>
        /// <param name="noCost">The skill should unlocked without any cost? (like during initialization).</param>
        /// <returns>whether the skill node can be unlocked by the character.</returns>
        public static bool TryLearn(Entity character, SkillNodeConfig config, bool noCost = false)
        {
            var levelLogic = ECS.EntityManager.GetComponentObject<BaseLevelData>(character);
            var skillTree = ECS.EntityManager.GetComponentObject<Game.Combat.Scripts.Skills.SkillTree.SkillTree>(character);
            // Captured before Add, so a repeat mastery purchase is still known as a repeat further
            // down.
            bool alreadyLearned = IsLearned(character, config);
            bool isSkillUltimate = IsSkillUltimate(config);
            // With noCost, every check and the point spending are skipped; the node is still
            // added, written back and announced.
            if (!noCost)
            {
                //Cannot learn if already learned and not a mastery skill
                if (alreadyLearned && !isSkillUltimate)
                    return false;
            
                //Cannot learn if unlocking requirement not met
                if (!IsUnlocked(character, config))
                    return false;
            
                //Cannot learn if missing components
                if (!ECS.HasObject<BaseLevelData>(character) ||
                    !ECS.HasObject<Game.Combat.Scripts.Skills.SkillTree.SkillTree>(character))
                    return false;

                // Cost is taken before Add, so a mastery node is priced on its level before this
                // purchase.
                var cost = GetSkillPointsCost(character, config);
                //Cannot learn if not enough skill points
                if (levelLogic.SkillPoints < cost)
                    return false;

                levelLogic.SkillPoints -= cost;
            }
            
            // For a mastery node that is already learned, this only raises the skill's level.
            skillTree.Add(config);
            ECS.EntityManager.SetComponentData(character, levelLogic);
            ECS.EntityManager.SetComponentData(character, skillTree);
            // The passive skill entry is added only on the first learn, with Index set from the
            // skill config Id hash, so levelling a mastery node does not add a second entry.
            if (!alreadyLearned && config.SkillConfig is BasePassiveSkillConfig passiveSkillConfig)
            {
                var buffer = ECS.EntityManager.GetBuffer<PassiveSkillBufferData>(character);
                buffer.Add(new PassiveSkillBufferData
                {
                    Index = passiveSkillConfig.Id.GetHashCode(),
                    ConfigID = passiveSkillConfig.Id
                });
            }
            
            // Dispatched for every successful learn, including noCost ones and mastery level-ups,
            // with the character and node passed as a tuple.
            EventBus.Dispatch(CharacterEvents.SKILL_LEARNED, (character, config));
            return true;
        }

        public static List<BaseSkillConfig> GetSkillsUnderBonus(StatKey statKey)
        {
            // Returns the stored list itself, so changes made by the caller alter the shared map;
            // unknown stats get a new empty list.
            if (m_instance.m_skillsUnderBonus.TryGetValue(statKey, out var ret))
            {
                return ret;
            }

            return new List<BaseSkillConfig>();
        }
    }
}
