/*
 * Shows rewards for a point of interest, taking them from a source chosen by the config's type.
 * Mission points list the mission's configured rewards using the default setup. Resource
 * collection points list rewards from the point's mission data, using a setup that skips items
 * without a config and conceals or reveals each view by whether it is equipment. The reward group
 * is hidden when there is nothing to list, and any other config type leaves the list empty.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Item;
using Oblelin.Game.WorldMap;
using Game.Combat.Missions;
using UnityEngine;

namespace Oblelin.Game.UI
{
    public class POIRewardsView : ViewUI<Game.WorldMap.PointOfInterestData>
    {
        [SerializeField]      
        private GameObject m_rewardGroup;
        [SerializeField]
        private DataList<ItemQuantity, DataReceiver<ItemQuantity>> m_rewardList;
        
        protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
        {
            var config = Data.Config;

            // Clearing before the switch leaves the list empty both for config types not handled
            // below and when the list is not valid.
            m_rewardList.Clear();

            switch (config)
            {
                case MissionPoIConfig missionPoIConfig:
                {
                    if (!m_rewardList.IsValid())
                    {
                        break;
                    }
                    
                    // A null override restores the default setup, which an earlier resource
                    // collection refresh may have replaced.
                    m_rewardList.SetSetupOverride(null);
                    m_rewardList.Set(missionPoIConfig.Mission.MissionRewards, 0);
                    
                    if (missionPoIConfig.Mission.MissionRewards == null || missionPoIConfig.Mission.MissionRewards.Count == 0)
                    {
                        m_rewardGroup.SetActive(false);
                    }
                    else
                    {
                        m_rewardGroup.SetActive(true);
                    }
                    break;
                }
                case ResourceCollectPOIConfig resourceCollectPOIConfig:
                {
                    if (!m_rewardList.IsValid())
                    {
                        break;
                    }
                    
                    m_rewardList.SetSetupOverride((view, data)=>
                    {
                        if (data.Config == null)
                        {
                            Debug.LogError("Trying to set null item", this);
                            return;
                        }

                        view.Setup(data);
                        view.GetComponent<ConcealableUI>()?.Set(data.IsEquipment, true);
                    });

                    // The hard cast throws if this point's mission data is any type other than
                    // ResourceCollectData.
                    var resourceCollectData = (ResourceCollectData)Data.MissionData;
                    
                    if (resourceCollectData.Rewards == null || resourceCollectData.Rewards.Count == 0)
                    {
                        m_rewardGroup.SetActive(false);
                    }
                    else
                    {
                        m_rewardGroup.SetActive(true);
                    }
                    
                    m_rewardList.Set(resourceCollectData.Rewards, 0);
                    break;
                }
            }
        }
    }
}
