/*
 * Defines two Reddot spawners over promotion data. Each one resolves its config from the source
 * data and yields null when there is no source.
 */
using UnityEngine;
using Unity.Entities;

namespace Oblelin.Engine.UI.Reddot
{
    public class PromotionObjectiveReddotSpawner : DataPairUIReddotSpawner<PromotionObjectiveData, PromotionObjectiveConfig>
    {
        protected override PromotionObjectiveConfig TargetData
        {
            get
            {
                if (SourceData == null)
                {
                    return null;
                }
                return SourceData.PromotionObjectiveConfig;
            }
        }
    }
    
    internal class PromotionRankUIReddotSpawner : DataPairUIReddotSpawner<PromotionData, PromotionConfig>
    {
        [SerializeField][UITag] private string m_objectiveTag;
        
        protected override PromotionConfig TargetData
        {
            get
            {
                return SourceData?.PromotionConfig;
            }
        }
        
        /// <summary>
        /// Returns false without a config. Otherwise it returns true as soon as any of the source's
        /// objectives is in the context set stored under m_objectiveTag, and falls back to the base
        /// check when the tag has no set or no objective matches.
        /// </summary>
        protected override bool NeedDot()
        {
            if (TargetData == null)
            {
                return false;
            }
            
            if (ReddotManager.TryGetContextSet(m_objectiveTag, out var contextSet))
            {
                var allObjective = SourceData.AllPromotionObjectives;
                for (int i = 0, count = allObjective.Count; i < count; i++)
                {
                    if (contextSet.Contains(allObjective[i]))
                    {
                        return true;
                    }
                }
            }

            return base.NeedDot();
        }
    }
}
