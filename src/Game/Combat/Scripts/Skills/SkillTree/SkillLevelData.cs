/*
 * Serializable pair of a skill config id and the level reached in it, stored in a SkillTree's
 * level list and shared with its lookup dictionary.
 */
using System;
using Oblelin.Engine.Database;
using UnityEngine;

namespace Game.Combat.Scripts.Skills.SkillTree
{
    [Serializable]
    public class SkillLevelData
    {
        [SerializeField] private ConfigId m_id;
        [SerializeField] private int m_level;

        public ConfigId Id
        {
            get => m_id;
            set => m_id = value;
        }

        public int Level
        {
            get => m_level;
            set => m_level = value;
        }
    }
}
