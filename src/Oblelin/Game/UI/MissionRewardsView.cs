/*
 * Lists a mission's reward items, one item view per reward, but only once the mission is complete.
 */
using Oblelin.Engine.UI;
using Oblelin.Game.Combat.Missions;
using Oblelin.Game.Item;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI
{
    public class MissionRewardsView : ViewUI<MissionData>
    {
        [SerializeField]      
        private ListView m_list;
        [SerializeField]      
        private DataReceiver<ItemQuantity> m_itemPrefab = null;
        
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            // Clearing before the status check leaves an incomplete mission with an empty list
            // rather than rewards left over from earlier data.
            m_list.Clear();
            
            if (Data.MissionStatus != MissionStatus.Complete)
            {
                return;
            }
            
            foreach (var reward in Data.Config.MissionRewards)
            {
                m_list.Add(m_itemPrefab).Setup(reward);
            }
        }
    }
}
