/*
 * Stores one entry per mastery kind of an enum in a single serialized list and answers point,
 * level and multiplier queries from those entries. Lookups scan the list in order and match on
 * MasteryType. Level and multiplier reads, and both setters, append a fresh default entry when a
 * type is missing, so a read can grow the list. Before Unity serializes the object, the list is
 * rebuilt with one entry for each value of Enum.GetValues, in that order.
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Game.Character.Scripts.Mastery
{
    [Serializable]
    public abstract class BaseMastery<TMasteryType, TMasteryData> : IConfigComponentData, IComponentData,
        ISerializationCallbackReceiver, IMasteryData<TMasteryType>
        where TMasteryType : Enum
        where TMasteryData : BaseMasteryData<TMasteryType>, new()
    {
        /// <summary>
        /// Lookups return the first entry that matches a type, so a later duplicate is ignored
        /// until OnBeforeSerialize drops it.
        /// </summary>
        [SerializeField] private List<TMasteryData> m_masteries = new List<TMasteryData>();

        protected BaseMastery()
        {
        }

        /// <summary>
        /// Deep copy: each entry is cloned, so changes to the new object's entries do not reach the
        /// prototype.
        /// </summary>
        protected BaseMastery(BaseMastery<TMasteryType, TMasteryData> prototype)
        {
            m_masteries = new List<TMasteryData>();
            foreach (TMasteryData masteryData in prototype.m_masteries)
            {
                m_masteries.Add((TMasteryData) masteryData.Clone());
            }
        }

        public float GetPoints(TMasteryType masteryType, float level)
        {
            return GetMasteryData(masteryType).GetPoints(level);
        }

        /// <summary>
        /// Adds up the whole-number level of every entry; entries at levels 2 and 3 give 5.
        /// LevelHelper uses this sum for level progression.
        /// </summary>
        public int GetLevelSum()
        {
            int total = 0;
            foreach (TMasteryData masteryData in m_masteries)
            {
                total += masteryData.GetLevel();
            }

            return total;
        }

        /// <summary>
        /// Reads and writes raw stored points, unlike SetLevel, which first converts a level to
        /// points.
        /// </summary>
        public float this[TMasteryType masteryType]
        {
            get => GetPoints(masteryType);
            set => SetPoints(masteryType, value);
        }

        /// <summary>
        /// Unlike the other lookups, this one never adds an entry and returns 0 for a missing type.
        /// </summary>
        public float GetPoints(TMasteryType masteryType)
        {
            foreach (TMasteryData masteryData in m_masteries)
            {
                if (EqualityComparer<TMasteryType>.Default.Equals(masteryData.MasteryType, masteryType))
                {
                    return masteryData.MasteryPoints;
                }
            }

            return 0;
        }

        public int GetLevel(TMasteryType masteryType)
        {
            return GetMasteryData(masteryType).GetLevel();
        }

        public int GetLevel(TMasteryType masteryType, float masteryPoints)
        {
            return GetMasteryData(masteryType).GetLevel(masteryPoints);
        }

        /// <summary>
        /// Stores the points that this type's curve assigns to masteryLevel; with X 10 and Y 2,
        /// level 3 stores 90 points.
        /// </summary>
        public void SetLevel(TMasteryType masteryType, float masteryLevel)
        {
            for (int i = 0, count = m_masteries.Count; i < count; i++)
            {
                TMasteryData masteryData = m_masteries[i];
                if (EqualityComparer<TMasteryType>.Default.Equals(masteryData.MasteryType, masteryType))
                {
                    masteryData.MasteryPoints = masteryData.GetPoints(masteryLevel);
                    m_masteries[i] = masteryData;
                    return;
                }
            }

            TMasteryData newMasteryData = new TMasteryData
            {
                MasteryType = masteryType
            };
            // A new entry takes its curve parameters from the TMasteryData constructor, so the
            // points are computed on those default parameters.
            newMasteryData.MasteryPoints = newMasteryData.GetPoints(masteryLevel);
            m_masteries.Add(newMasteryData);
        }

        public float GetMultiplier(TMasteryType masteryType)
        {
            return GetMasteryData(masteryType).GetMultiplier();
        }

        /// <summary>
        /// Returns the first matching entry, or appends and returns a new default one, so callers
        /// always get a non-null entry.
        /// </summary>
        private TMasteryData GetMasteryData(TMasteryType masteryType)
        {
            foreach (TMasteryData masteryData in m_masteries)
            {
                if (EqualityComparer<TMasteryType>.Default.Equals(masteryData.MasteryType, masteryType))
                {
                    return masteryData;
                }
            }

            TMasteryData newMasteryData = new TMasteryData
            {
                MasteryType = masteryType
            };
            m_masteries.Add(newMasteryData);
            return newMasteryData;
        }

        private void SetPoints(TMasteryType masteryType, float masteryPoints)
        {
            for (int i = 0, count = m_masteries.Count; i < count; i++)
            {
                TMasteryData masteryData = m_masteries[i];
                if (EqualityComparer<TMasteryType>.Default.Equals(masteryData.MasteryType, masteryType))
                {
                    masteryData.MasteryPoints = masteryPoints;
                    m_masteries[i] = masteryData;
                    return;
                }
            }

            TMasteryData newMasteryData = new TMasteryData
            {
                MasteryType = masteryType,
                MasteryPoints = masteryPoints
            };
            m_masteries.Add(newMasteryData);
        }

        /// <summary>
        /// Keeps the first entry for each type, then rebuilds the list in Enum.GetValues order and
        /// adds default entries for missing types; with enum A, B, the entries [B, A, B] become [A,
        /// first B].
        /// </summary>
        public void OnBeforeSerialize()
        {
            Dictionary<TMasteryType, TMasteryData> dictionary = new Dictionary<TMasteryType, TMasteryData>();
            foreach (TMasteryData masteryData in m_masteries)
            {
                if (!dictionary.ContainsKey(masteryData.MasteryType))
                {
                    dictionary.Add(masteryData.MasteryType, masteryData);
                }
            }

            m_masteries.Clear();
            foreach (TMasteryType masteryType in Enum.GetValues(typeof(TMasteryType)))
            {
                if (dictionary.ContainsKey(masteryType))
                {
                    m_masteries.Add(dictionary[masteryType]);
                }
                else
                {
                    TMasteryData newMasteryData = new TMasteryData
                    {
                        MasteryType = masteryType
                    };
                    m_masteries.Add(newMasteryData);
                }
            }
        }

        /// <summary>
        /// Nothing to restore: the list deserializes as it is and is reordered again on the next
        /// save.
        /// </summary>
        public void OnAfterDeserialize()
        {
        }
    }
}
