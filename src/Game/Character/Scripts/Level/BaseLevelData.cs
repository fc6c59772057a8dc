/*
 * Holds a character's level progression values: level, unspent attribute and skill points, mastery
 * needed per level, and per-level point rates. It serves both as a serialized config payload and
 * as an ECS component. Instances are built empty or from a prototype, cloned, or combined field by
 * field with the +, - and * operators, each of which returns a new object. LevelHelper divides by
 * MasteryToLevel, and DayCache keeps prototype-built copies of the player's instance as its daily
 * snapshot.
 */
using System;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Game.Character.Scripts.Level
{
    [Serializable]
    public class BaseLevelData : IConfigComponentData, IComponentData, ICloneable
    {
        /// <summary>
        /// Starts at 1. The Min attributes limit inspector edits only, so the Level setter and the
        /// operators can store values below them.
        /// </summary>
        [SerializeField] [Min(1f)] private int m_level = 1;

        [Min(0f)] [SerializeField]
        private float m_attributePoints;

        /// <summary>
        /// Sum of mastery levels needed per character level. LevelHelper divides by it, so the
        /// default of 1 keeps a fresh instance from dividing by zero.
        /// </summary>
        [Min(1f)] [SerializeField] private float m_masteryToLevel = 1f;
        [Min(0f)] [SerializeField] private float m_skillPoints;

        [Min(1f)] [SerializeField] private float m_attributePointsPerLevel;
        [Min(1f)] [SerializeField] private float m_skillPointsPerLevel;
        [Min(0f)] [SerializeField] private float m_masteryA;
        [Min(0f)] [SerializeField] private float m_masteryB;

        public float AttributePoints
        {
            get => m_attributePoints;
            set => m_attributePoints = value;
        }

        public float SkillPoints
        {
            get => m_skillPoints;
            set => m_skillPoints = value;
        }

        public float SkillPointsPerLevel => m_skillPointsPerLevel;
        public float AttributePointsPerLevel => m_attributePointsPerLevel;
        public float MasteryToLevel => m_masteryToLevel;

        public int Level
        {
            get => m_level;
            set => m_level = value;
        }

        public float MasteryA => m_masteryA;
        public float MasteryB => m_masteryB;

        public BaseLevelData()
        {
        }

        /// <summary>
        /// Copies the prototype's fields one by one; DayCache uses it to snapshot the player's
        /// component. A null prototype throws.
        /// </summary>
        public BaseLevelData(BaseLevelData prototype)
        {
            m_level = prototype.m_level;
            m_attributePoints = prototype.m_attributePoints;
            m_skillPoints = prototype.m_skillPoints;
            m_masteryToLevel = prototype.m_masteryToLevel;
            m_attributePointsPerLevel = prototype.m_attributePointsPerLevel;
            m_skillPointsPerLevel = prototype.m_skillPointsPerLevel;
        }

        /// <summary>
        /// Adds the two objects field by field into a new instance and leaves both operands
        /// unchanged; level 2 plus level 3 gives level 5.
        /// </summary>
        public static BaseLevelData operator +(BaseLevelData a, BaseLevelData b)
        {
            return new BaseLevelData
            {
                m_level = a.m_level + b.m_level,
                m_attributePoints = a.m_attributePoints + b.m_attributePoints,
                m_skillPoints = a.m_skillPoints + b.m_skillPoints,
                m_masteryToLevel = a.m_masteryToLevel + b.m_masteryToLevel,
                m_attributePointsPerLevel = a.m_attributePointsPerLevel + b.m_attributePointsPerLevel,
                m_skillPointsPerLevel = a.m_skillPointsPerLevel + b.m_skillPointsPerLevel
            };
        }

        /// <summary>
        /// Subtracts field by field; 5 attribute points minus 3 gives 2, and a larger right-hand
        /// value gives a negative result.
        /// </summary>
        public static BaseLevelData operator -(BaseLevelData a, BaseLevelData b)
        {
            return new BaseLevelData
            {
                m_level = a.m_level - b.m_level,
                m_attributePoints = a.m_attributePoints - b.m_attributePoints,
                m_skillPoints = a.m_skillPoints - b.m_skillPoints,
                m_masteryToLevel = a.m_masteryToLevel - b.m_masteryToLevel,
                m_attributePointsPerLevel = a.m_attributePointsPerLevel - b.m_attributePointsPerLevel,
                m_skillPointsPerLevel = a.m_skillPointsPerLevel - b.m_skillPointsPerLevel
            };
        }

        /// <summary>
        /// Multiplies field by field rather than scaling by a single number; level 2 times level 3
        /// gives level 6.
        /// </summary>
        public static BaseLevelData operator *(BaseLevelData a, BaseLevelData b)
        {
            return new BaseLevelData
            {
                m_level = a.m_level * b.m_level,
                m_attributePoints = a.m_attributePoints * b.m_attributePoints,
                m_skillPoints = a.m_skillPoints * b.m_skillPoints,
                m_masteryToLevel = a.m_masteryToLevel * b.m_masteryToLevel,
                m_attributePointsPerLevel = a.m_attributePointsPerLevel * b.m_attributePointsPerLevel,
                m_skillPointsPerLevel = a.m_skillPointsPerLevel * b.m_skillPointsPerLevel
            };
        }

        /// <summary>
        /// Shallow copy of every field; all fields are value types, so the clone shares no state
        /// with its source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
