/*
 * Per-character component recording which skill nodes are learned, as Id hashes, and the level of
 * each skill, as a serialized list with a lazily built dictionary over the same entries. Adding a
 * node records its hash once but raises its skill's level on every call, which is how mastery
 * nodes level up. The copy constructor and Clone give independent lists and leave the dictionary
 * to be rebuilt.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.Database;
using Game.Combat.Scripts.Skills.Base;
using Unity.Entities;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    [Serializable]
    public class SkillTree : IComponentData, ICloneable
    {
        [SerializeField] private List<int> m_skillsLearned;
        [SerializeField] private List<SkillLevelData> m_skillLevelList;
        /// <summary>
        /// Not serialized; rebuilt from m_skillLevelList on first use and holding the same
        /// SkillLevelData objects, so a level change made through it also changes the list.
        /// </summary>
        private Dictionary<ConfigId, SkillLevelData> m_skillLevelDict;
        public IReadOnlyList<int> SkillsLearned => m_skillsLearned;

        public SkillTree()
        {
            m_skillsLearned = new List<int>();
            m_skillLevelList = new List<SkillLevelData>();
        }
        
        public SkillTree(SkillTree prototype)
        {
            m_skillsLearned = new List<int>(prototype.m_skillsLearned);
            // Each SkillLevelData entry is copied, so level changes do not reach the prototype.
            m_skillLevelList = prototype.m_skillLevelList.ConvertAll(d => new SkillLevelData { Id = d.Id, Level = d.Level });
        }

        private void ConstructSkillLevelDict()
        {
            if (m_skillLevelDict != null)
                return;

            m_skillLevelDict = new Dictionary<ConfigId, SkillLevelData>();
            for (int i = 0; i < m_skillLevelList.Count; i++)
            {
                var skillLevelData = m_skillLevelList[i];
                // Dictionary.Add throws if the list holds the same Id twice.
                m_skillLevelDict.Add(skillLevelData.Id, skillLevelData);
            }
        }

        public void Add(SkillNodeConfig nodeConfig)
        {
            // E.g. adding a mastery node twice leaves one hash in m_skillsLearned and its skill at
            // level 2.
            int hash = nodeConfig.Id.GetHashCode();
            if (!m_skillsLearned.Contains(hash))
                m_skillsLearned.Add(hash);
            SkillLevelUp(nodeConfig.SkillConfig);
        }

        private void SkillLevelUp(BaseSkillConfig skillConfig)
        {
            ConstructSkillLevelDict();
            if (m_skillLevelDict.ContainsKey(skillConfig.Id))
            {
                m_skillLevelDict[skillConfig.Id].Level++;
            }
            else
            {
                var skillLevelData = new SkillLevelData
                {
                    Id = skillConfig.Id,
                    Level = 1
                };
                m_skillLevelList.Add(skillLevelData);
                m_skillLevelDict.Add(skillConfig.Id, skillLevelData);
            }
        }

        public int GetSkillLevel(BaseSkillConfig skillConfig)
        {
            ConstructSkillLevelDict();
            // Skills that were never levelled report 0.
            return m_skillLevelDict.ContainsKey(skillConfig.Id) ? m_skillLevelDict[skillConfig.Id].Level : 0;
        }
        

        private void Reset()
        {
            m_skillsLearned.Clear();
            m_skillLevelList.Clear();
            // Clearing the list would leave the dictionary stale, so it is dropped and rebuilt on
            // next use.
            m_skillLevelDict = null;
        }

        public void Reset(SkillTreeConfig config)
        {
            // After clearing, each default node is added as if learned once, giving its skill
            // level 1, or higher if several default nodes share one skill.
            Reset();
            for (int i = 0; i < config.DefaultNodes.Count; i++)
            {
                var nodeConfig = config.DefaultNodes[i];
                Add(nodeConfig);
            }
        }
        
        public object Clone()
        {
            // The initializer replaces the lists made by the parameterless constructor; the
            // dictionary stays null so it is built over the copied entries.
            return new SkillTree()
            {
                m_skillsLearned = m_skillsLearned == null ? null : new List<int>(m_skillsLearned),
                m_skillLevelList = m_skillLevelList == null ? null : m_skillLevelList.ConvertAll(d => new SkillLevelData { Id = d.Id, Level = d.Level }),
                m_skillLevelDict = null
            };
        }
    }
}
