/*
 * Maps stat keys to their display category and verbose flag using an inspector-edited array of
 * category packs, each pairing a StatCategory with the stat entries listed under it. The two key
 * lookups scan the packs in array order and stop at the first pack containing the key, so a key
 * listed twice takes its category and flag from the earlier pack. Unknown keys fall back to
 * GeneralStats and to non-verbose.
 */
using Oblelin.Engine;
using Oblelin.Engine.Tooling;
using Oblelin.Game.Character;
using System.Collections.Generic;
using UnityEngine;

namespace Game.General.Scripts.Configs
{
    [CreateAssetMenu(menuName = "Oblelin/Stat Breakdown Configuration")]
    public class StatBreakdownConfiguration : SingletonScriptableObject<StatBreakdownConfiguration>
    {
        [SerializeField]
        [EnumArray(typeof(StatCategory))]
        private StatCategoryPack[] m_statusCategoryPacks;

        /// <summary>
        /// Linear search over every pack; for example, a key listed under both a combat pack at
        /// index 0 and a general pack at index 2 reports the combat category.
        /// </summary>
        public StatCategory GetStatCategory(StatKey key)
        {
            foreach (var categoryPack in m_statusCategoryPacks)
            {
                var index = categoryPack.StatusDataPacks.FindIndex(pair => pair.StatusKey == key);

                if (index > -1)
                {
                    return categoryPack.StatusCategory;
                }
            }

            return StatCategory.GeneralStats;
        }

        /// <summary>
        /// Uses the same search as GetStatCategory, so the flag always comes from the entry in the
        /// pack that also decides the key's category.
        /// </summary>
        public bool GetStatShowVerbose(StatKey key)
        {
            foreach (var categoryPack in m_statusCategoryPacks)
            {
                var index = categoryPack.StatusDataPacks.FindIndex(pair => pair.StatusKey == key);
                
                if (index > -1)
                {
                    return categoryPack.StatusDataPacks[index].ShowVerbose;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the pack's own array through a read-only interface. A category with no pack gets
        /// a new empty array instead of an error.
        /// </summary>
        public IReadOnlyList<StatDataPack> GetStatDataOfCategory(StatCategory category)
        {
            var index = m_statusCategoryPacks.FindIndex(pair => pair.StatusCategory == category);

            if (index <= -1)
            {
                return new StatDataPack[] { };
            }

            return m_statusCategoryPacks[index].StatusDataPacks;
        }

        [System.Serializable]
        public struct StatCategoryPack
        {
            public StatCategory StatusCategory;
            public StatDataPack[] StatusDataPacks;
        }

        [System.Serializable]
        public struct StatDataPack
        {
            public StatKey StatusKey;
            public bool ShowVerbose;
        }
    }
}
