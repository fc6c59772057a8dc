/*
 * Asset config for PiecewiseRandomDamage: a list of level bands, each with min and max damage and
 * its own leveling data, plus a lookup that picks the band for a level. GetData needs the list
 * sorted by ascending Level and holding at least one entry; with an empty list, it indexes 0 and
 * the List throws.
 */
using System;
using System.Collections.Generic;
using Game.Combat.Scripts.Weapons_New.Damages.Base;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New.Damages
{
    [CreateAssetMenu(fileName = nameof(PiecewiseRandomDamageConfig), menuName = "Weapons/" + nameof(Damages) + "/" + nameof(PiecewiseRandomDamageConfig))]
    public class PiecewiseRandomDamageConfig : BaseExplosionDamageConfig
    {
        #region Nested Types

        [Serializable]
        public struct LevelRandomDamageData
        {
            #region Fields

            /// <summary>
            /// Min(1) keeps band levels at 1 or above in the inspector.
            /// </summary>
            [Min(1)] [SerializeField] private int m_level;
            [Min(0)] [SerializeField] private float m_min;
            [Min(0)] [SerializeField] private float m_max;
            [SerializeField] private LevelingData m_minLevelingData;
            [SerializeField] private LevelingData m_maxLevelingData;

            #endregion

            #region Properties

            public int Level => m_level;
            public LevelingData MinLevelingData => m_minLevelingData;
            public LevelingData MaxLevelingData => m_maxLevelingData;

            public float Min => m_min;
            public float Max => m_max;

            /// <summary>
            /// Gives level 1, min 0, max 0 and fresh leveling data, the single entry a new asset's
            /// list starts with.
            /// </summary>
            public static LevelRandomDamageData DEFAULT => new LevelRandomDamageData(1, 0, 0);

            #endregion

            #region Constructors

            private LevelRandomDamageData(int level, float min, float max)
            {
                m_level = 1;
                m_min = 0;
                m_max = 0;
                m_minLevelingData = new LevelingData();
                m_maxLevelingData = new LevelingData();
            }

            #endregion
        }

        #endregion

        #region Fields

        [SerializeField] private List<LevelRandomDamageData> m_data = new List<LevelRandomDamageData>()
        {
            LevelRandomDamageData.DEFAULT,
        };

        #endregion

        #region Properties

        public List<LevelRandomDamageData> Data => m_data;

        #endregion

        #region Methods

        /// <summary>
        /// Binary search for the last band whose Level is at most level; a level below every band
        /// gets the first band. With bands 1, 5 and 10, level 3 narrows to index 0 and level 7 to
        /// index 1.
        /// </summary>
        public LevelRandomDamageData GetData(int level)
        {
            var first = 0;
            var last = m_data.Count - 1;

            while (first != last)
            {
                // Rounding up makes first = middle always move forward; with first 0 and last 1,
                // rounding down would pick 0 forever.
                var middle = (first + last + 1) / 2;
                if (m_data[middle].Level > level)
                    last = middle - 1;
                else
                    first = middle;
            }

            return m_data[first];
        }

        public override BaseDamage Create(IDamageSource source)
            => new PiecewiseRandomDamage(this);

        #endregion
    }
}
