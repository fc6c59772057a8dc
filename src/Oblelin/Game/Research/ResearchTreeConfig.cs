/*
 * Asset for a research tree that holds a localized name, an array of row numbers and the research
 * groups. It also counts the researches across all groups and caches the total.
 */
using Oblelin.Engine.Database;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Engine.Tooling;
using UnityEngine;

namespace Oblelin.Game.Research
{
    [CreateAssetMenu(fileName = nameof(ResearchTreeConfig), menuName = "Oblelin/Config/ResearchTree")]
    public class ResearchTreeConfig : DatabaseObject
    {
        [SerializeField] private I2.Loc.LocalizedString m_name;
        [SerializeField] private int[] m_promotionUnlockedRows;
        [SerializeField, ReflectionHandle("Research Groups")] private ResearchGroup[] m_researchGroups;
        public I2.Loc.LocalizedString Name => m_name;
        public int[] PromotionUnlockedRows => m_promotionUnlockedRows;
        public ResearchGroup[] ResearchGroups => m_researchGroups;

        private int m_numResearches = 0;


        public int GetNumResearches()
        {
            // Zero marks the count as not yet computed, so a tree whose groups hold no elements
            // sums again on every call. For example, groups of 4, 5 and 2 elements give 11, and
            // later calls return the cached 11.
            if(m_numResearches == 0)
            {
                for(int i =0; i<ResearchGroups.Length; i++)
                {
                    m_numResearches += ResearchGroups[i].Elements.Length;
                }
            }
            return m_numResearches;
        }
    }
}
