/*
 * Mission data for a resource-collect point, holding its rolled reward list. It is serializable,
 * so the rewards are stored with the point's save data.
 */
namespace Oblelin.Game.WorldMap
{
    using Oblelin.Game.Combat.Missions;
    using System;
    using System.Collections.Generic;
    using Oblelin.Game.Item;
    using UnityEngine;

    [Serializable]
    public class ResourceCollectData : IMissionData
    {
        [SerializeField]
        private List<ItemQuantity> m_rewards;

        public List<ItemQuantity> Rewards => m_rewards;

        /// <summary>
        /// Leaves the reward list null unless deserialization fills it.
        /// </summary>
        public ResourceCollectData()
        {
        }

        public ResourceCollectData(List<ItemQuantity> rewards)
        {
            m_rewards = rewards;
        }
    }
}
